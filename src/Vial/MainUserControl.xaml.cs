/*
 * Runs a text adventure inside a WPF UserControl. The world is a table of places, each with six
 * exits, and a table of objects whose room field says where each object is: 23 means the player
 * carries it and 0 means it is not in play. When Enter is pressed, input_command turns the typed
 * text into a verb number and a NounType using four-letter prefixes. do_command then calls a verb_
 * method that changes the shared state and appends to szActionDescription, and show_room rebuilds
 * the room text. InvalidateVisual then makes OnRender draw both texts. Saving and loading write
 * and read the same state as plain lines, and adventure_over ends play by hiding the input box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace Vial
{
    /// <summary>
    /// Interaction logic for MainUserControl.xaml
    /// </summary>
    public partial class MainUserControl : UserControl
    {
        /// <summary>
        /// Window that hosts this control. It is set from outside and used only to switch its
        /// save-game menu item on or off, after a null check.
        /// </summary>
        public MainWindow owner;

        /// <summary>
        /// Text for the current room: name, visible items and exits. show_room rebuilds it from
        /// scratch every time, and DrawContents draws it in a white band at the top.
        /// </summary>
        private string szRoomDescription;
        /// <summary>
        /// Running log of prompts and responses. Every verb appends to it, trim_action_text keeps
        /// it near 2048 characters, and DrawContents draws it so its last line sits just above the
        /// input box.
        /// </summary>
        private string szActionDescription;

        /// <summary>
        /// A room: a name plus six destination room numbers in the order North, South, East, West,
        /// Up, Down, where 0 means no exit. The same order is used by the dir array in show_room,
        /// by the move_dir argument and by the NORT..DOWN run of NounType.
        /// </summary>
        private struct place
        {
            public place(string theName, int north, int south, int east, int west, int up, int down)
            {
                // Each place gets its own array. Because exit is an array reference, writes such
                // as p[cp].exit[2] = 20 change the stored room even though place is a struct,
                // which is how digging and opening the gate add exits.
                exit = new int[6];

                name = theName;
                exit[0] = north;
                exit[1] = south;
                exit[2] = east;
                exit[3] = west;
                exit[4] = up;
                exit[5] = down;
            }

            public string name;
            public int[] exit;
        };

        /// <summary>
        /// A game object and its location. An object changes state by setting one entry's room to 0
        /// and another entry's room to the same place, for example clerk 8 becoming hypnotized
        /// clerk 9.
        /// </summary>
        private struct adventure_object
        {
            public adventure_object(string theName, int startingRoom)
            {
                name = theName;
                room = startingRoom;
            }

            public string name;
            public int room;
        };

        /// <summary>
        /// Its members are in the same order as the noun_word table in input_command, so a matched
        /// table index can be cast straight to NounType. none and last mark the bounds of the
        /// search. Range tests elsewhere depend on this order, such as NORT..DOWN mapping to exit
        /// indices and DAGG..PILL in verb_take.
        /// </summary>
        private enum NounType
        {
            none = 0,
            SHOV, PYRA, PORT, CONT, LEAD, BOX, VIAL, LAKE, OCTO, CLER, DAGG, KNIF, TURQ, GEM, GUAR, PILL, WAD,
            MONE, FIRE, OPAL, GATE, CAGE, COBR, SUCK, ATTE, AIRP, PLAN, BUS, STON, BASI, EYE, BOWL, ROCK, WISH,
            NORT, SOUT, EAST, WEST, UP, DOWN, INSC, MUMM, BAND, LAW, CHAO, INVE, FORC, RUBB,
            last
        }

        /// <summary>
        /// Rooms indexed by room number; entry 0 is an unused placeholder so that 0 can mean "no
        /// exit".
        /// </summary>
        private place[] p;
        /// <summary>
        /// Objects indexed by object number; the numbers are hard-coded throughout the verb
        /// methods, so entries must not be reordered.
        /// </summary>
        private adventure_object[] ob;
        /// <summary>
        /// Changed by move_dir, and also set directly by verb_go, verb_dig, verb_touch, verb_throw
        /// and the RUN branch of textBox1_KeyDown.
        /// </summary>
        private int cp; // Current player room.
        /// <summary>
        /// Set by USE LAW outside rooms 1–4 and 8, and cleared by every successful move_dir. It
        /// lets the player pass south from room 11, swim the lake and kill the awake cobra.
        /// </summary>
        private bool usingThePowerOfLaw = false;
        /// <summary>
        /// Set by WEAR VIAL and cleared by REMOVE or by dropping the vial. In show_room it ends the
        /// game in any room above 4. It also lets the player dig out of room 3, hit the mummy, and
        /// gives the pyramid message.
        /// </summary>
        private bool wearingVial = false;
        /// <summary>
        /// True while all six ingredients lie in room 1. Only check_glow updates it, and it arms
        /// the explosion when the vial is dropped on the dune.
        /// </summary>
        private bool mixtureGlowing = false;
        /// <summary>
        /// Seconds left after RUN; 0 means no countdown. input_command decrements it once per
        /// understood command.
        /// </summary>
        private int turnsRemaining = 0;
        /// <summary>
        /// Set when the vial is dropped into the glowing mixture. The next Enter skips the parser
        /// and only a command of exactly RUN (any case) survives.
        /// </summary>
        private bool itsAboutToBlow = false;

        /// <summary>
        /// Raw first word of the last command, used in messages such as "GET what?" and compared
        /// whole in verb_drop.
        /// </summary>
        private string verb_str;
        /// <summary>
        /// Raw text after the verb, possibly several words, echoed back in messages such as "You
        /// can't wear a ...".
        /// </summary>
        private string noun_str;

        /// <summary>
        /// initialize_game must run before show_room because show_room indexes p and ob. The log is
        /// assigned, not appended, after show_room. At the start cp is 1, so show_room's possession
        /// check adds nothing that this assignment would lose.
        /// </summary>
        public MainUserControl()
        {
            InitializeComponent();

            initialize_game();
            show_room();
            szActionDescription = "I know the verbs STICK, SWING, and PLUCK.\n";
            textBox1.Focus();
        }

        /// <summary>
        /// All game text is drawn here rather than by XAML elements; each command ends with
        /// InvalidateVisual, which leads back to this override.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            DrawContents(drawingContext);
        }

        /// <summary>
        /// Removes whole lines from the front until the log is at most 2048 characters. For
        /// example, a 2100-character log whose first line is 60 characters loses that line and
        /// stops at 2040. If no newline is left, it returns with the log still long.
        /// </summary>
        private void trim_action_text()
        {
            while (szActionDescription.Length > 2048)
            {
                int i = szActionDescription.IndexOf('\n');
                if (i == -1)
                {
                    return;
                }
                szActionDescription = szActionDescription.Substring(i + 1);
            }
        }

        /// <summary>
        /// Puts every object, exit and flag back at its starting value. The tables are rebuilt, so
        /// exits changed by digging or the gate are reset too.
        /// </summary>
        private void initialize_game()
        {
            // Exits are listed N, S, E, W, Up, Down. Room 3 starts with no exits and room 10 has
            // no East exit; verb_dig and verb_open add them later. Room 4's West exit is never
            // followed as written, because move_dir sends the player to the pyramid's location
            // instead.
            p = new place[]
            {
                new place("", 0, 0, 0, 0, 0, 0),	// 0 not used
                new place("You're on a sand dune", 0,0,8,2,0,0),		// 1 strating location
                new place("You are in a desert", 0, 0, 1, 0, 0, 0),	// 2
                new place("You're at the bottom of a sandy hole", 0, 0, 0, 0, 0, 0),	// 3
                new place("You are in a tomb chamber", 0, 0, 0, 3, 0, 0),	// 4
                new place("You are in the city", 6, 0, 9, 8, 0, 0),	// 5
                new place("You are in a pawn shop", 0, 5, 0, 0, 0, 0),	// 6
                new place("You are in a mysterious inky lake", 1, 17, 0, 0, 0, 0),	// 7
                new place("You're on top of a mountain", 0, 0, 5, 1, 0, 0),	// 8
                new place("You are in front of a jewelry store", 0, 10, 0, 5, 0, 0),	// 9
                new place("You're at the foot of a large zoo gateway", 9, 11, 0, 0, 0, 0),	// 10
                new place("You are in the entrance to an airport", 10, 12, 0, 0, 0, 0),	// 11
                new place("You are in an airport", 11, 0, 0, 0, 0, 0),	// 12
                new place("You are in an airport", 14, 0, 0, 0, 0, 0),	// 13
                new place("You are in a bus terminal", 13, 0, 0, 0, 0, 0),	// 14
                new place("You are in a bus terminal", 16, 0, 0, 0, 0, 0),	// 15
                new place("You are in a forest", 17, 15, 0, 0, 0, 0),	// 16
                new place("You are in a forest", 0, 16, 0, 0, 0, 0),	// 17
                new place("You're on the side of a mountain", 0, 0, 0, 0, 19, 0),	// 18
                new place("You're on the side of a mountain", 0, 0, 0, 0, 19, 18),	// 19
                new place("You are in a zoo", 0, 0, 0, 10, 0, 0),	// 20
                new place("You are in the cobra's cage", 0, 0, 0, 0, 20, 0),	// 21
            };

            // Entries starting in room 0 enter play later when a verb sets their room. Entries 38
            // and 39 are second copies of the airplane and bus, so that a vehicle appears at both
            // ends of its route.
            ob = new adventure_object[]
            {
                new adventure_object("", 0),	// 0 not used
                new adventure_object("Shovel", 2),		// 1
                new adventure_object("Pyramid with a stone portal", 3),	// 2
                new adventure_object("Tiny plastic container", 4),	// 3
                new adventure_object("Lead box", 4),	// 4
                new adventure_object("Twinkling vial with thin chain attached", 0),	// 5
                new adventure_object("Mysterious-looking lake", 1),	// 6
                new adventure_object("=Deadly giant octopus=", 0),	// 7 
                new adventure_object("Store clerk", 6),	// 8
                new adventure_object("Hypnotized clerk", 0),	// 9
                new adventure_object("Large dagger", 6),	// 10
                new adventure_object("Turquoise gem", 6),	// 11
                new adventure_object("Guard with a Thermos of coffee", 9),	// 12
                new adventure_object("Sleeping pill", 6),	// 13
                new adventure_object("Sleeping guard", 0),	// 14
                new adventure_object("Wad of money", 0),	// 15
                new adventure_object("Fire opal", 0),	// 16
                new adventure_object("Closed zoo gate", 10),	// 17
                new adventure_object("Cobra's cage", 20),	// 18
                new adventure_object("Sleeping cobra", 21),	// 19
                new adventure_object("=Deadly cobra=", 0),	// 20
                new adventure_object("Container full of venom", 0),	// 21
                new adventure_object("Empty liquid sucker", 11),	// 22
                new adventure_object("Sucker full of octopus ink", 0),	// 23
                new adventure_object("Gate attendant", 11),	// 24
                new adventure_object("Big airplane", 12),	// 25
                new adventure_object("Large bus", 14),	// 26
                new adventure_object("Flat, reflective stone", 16),	// 27
                new adventure_object("Basilisk", 17),	// 28
                new adventure_object("Basilisk eye", 0),	// 29
                new adventure_object("Stone basilisk", 0),	// 30
                new adventure_object("Bowl made of alabaster", 0),	// 31
                new adventure_object("Wishing rock", 18),	// 32
                new adventure_object("Distracted guard", 0),	// 33
                new adventure_object("Sleeping giant octopus", 7),	// 34
                new adventure_object("Law and Chaos are still in battle", 0),	// 35
                new adventure_object("Animated mummy", 0),	// 36
                new adventure_object("Unwound Ace bandages", 0),	// 37
                new adventure_object("Big airplane", 13),	// 38
                new adventure_object("Large bus", 15),	// 39
                new adventure_object("Pyramid rubble", 0),	// 40
            };

            cp = 1;				// Start in the sand in room 1.
            // The flags are reset here as well as at their declarations, so a full reset depends
            // only on this method.
            usingThePowerOfLaw = false;
            wearingVial = false;
            mixtureGlowing = false;
            turnsRemaining = 0;
            itsAboutToBlow = false;
        }

        /// <summary>
        /// Rebuilds szRoomDescription from the room name, the objects whose room is cp, and the
        /// nonzero exits. It also applies the rule that Chaos takes over the player outside the
        /// first four rooms. do_command calls it after every command.
        /// </summary>
        private void show_room()
        {
            int q, j, len;
            bool f;

            string[] dir = new string[] { "North", "South", "East", "West", "Up", "Down" };

            szRoomDescription = p[cp].name + ".";

            // The lake is visible from the sand dune and from the forest.
            if (cp == 1 || cp == 17)
            {
                // The single lake object is moved to whichever of rooms 1 or 17 the player stands
                // in. Elsewhere it stays in the last of those two rooms, so it appears in both
                // places without a second entry.
                ob[6].room = cp;
            }

            // Visible items.
            for (f = false, len = 0, q = 1; q < ob.Length; q++)
            {
                if (ob[q].room == cp)
                {
                    if (!f)
                    {
                        szRoomDescription += "  Visible items:\n\n";
                        f = true;
                    }

                    // Wraps before an item that would pass 77 characters. For example, with len at
                    // 70, "Turquoise gem" (13) gives 83, so a newline comes first and len restarts
                    // at 0.
                    if (ob[q].name.Length + len > 77)
                    {
                        szRoomDescription += "\n";
                        len = 0;
                    }

                    szRoomDescription += ob[q].name + ".  ";

                    // Each item adds its name length plus 3 for the ".  " that follows it.
                    len += ob[q].name.Length + 3;
                }
            }

            // Obvious exits.
            for (f = false, j = 0; j <= 5; j++)
            {
                // Only nonzero exits are listed, in dir order, so a room with no exits gets no
                // "Obvious exits" line at all.
                if (p[cp].exit[j] != 0)
                {
                    if (!f)
                    {
                        szRoomDescription += "\n\nObvious exits:";
                        f = true;
                    }

                    szRoomDescription += " " + dir[j];
                }
            }

            if (cp > 4)
            {
                // The player is possessed when carrying the vial without also carrying the lead
                // box, or when wearing it, and the game ends. Rooms 1–4 are exempt because of the
                // cp > 4 test.
                if ((ob[5].room == 23 && ob[4].room != 23) || wearingVial)
                {
                    szActionDescription += "The powers of the vial have taken over your body! You're posessed by Chaos!!!\n";
                    adventure_over();
                }
            }
        }

        /// <summary>
        /// The local Point named p hides the room table field of the same name inside this method.
        /// The log is drawn first so that the white band drawn afterwards covers any older lines
        /// that reach the top.
        /// </summary>
        private void DrawContents(DrawingContext dc)
        {
            // The location of the input box.
            Point p = textBox1.TranslatePoint(new Point(0, 0), this);
            FormattedText t = new FormattedText(szActionDescription, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Verdana"), 12, Brushes.Black);
            // The y position is the top of the input box minus the text height minus 5. The newest
            // lines therefore end just above the box, and older lines extend upward.
            dc.DrawText(t, new Point(5, p.Y - t.Height - 5));

            // Draw white background to the room description.
            t = new FormattedText(szRoomDescription, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Verdana"), 12, Brushes.Black);
            // A fixed 2000-pixel width makes the band span any normal window width.
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, 2000, t.Height + 12));

            dc.DrawText(t, new Point(5, 5));
            dc.DrawLine(new Pen(Brushes.Black, 1), new Point(0, t.Height + 10), new Point(2000, t.Height + 10));

            // The prompt disappears together with the input box once adventure_over has hidden it.
            if (textBox1.Visibility == System.Windows.Visibility.Visible)
            {
                t = new FormattedText("  ------> What now? ", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Verdana"), 12, Brushes.Black);
                dc.DrawText(t, new Point(5, p.Y + 4));
            }
        }

        /// <summary>
        /// Handles only Return. In the about-to-blow mode the raw text decides between escape and
        /// death. Otherwise the text is parsed and dispatched. Both paths then clear the box, trim
        /// the log and request a redraw.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string szCommand = textBox1.Text;
                int verb;
                NounType noun;

                if (itsAboutToBlow)
                {
                    itsAboutToBlow = false;
                    // This branch skips input_command, so it echoes the command itself to keep the
                    // log in the same format.
                    szActionDescription += "  ------> What now? " + szCommand + "\n";
                    if (szCommand.ToUpper() == "RUN")
                    {
                        // Go to the side of the mountain instantly to start counting down.
                        cp = 18;
                        szActionDescription += "The vial goes off in a red, Chaotic mushroom cloud.\n" +
                            "You have only six (6) seconds until the fireball reaches you!\n";
                        // Six understood commands follow. The sixth one brings the count to 0 in
                        // input_command and ends the game unless a WISH comes first.
                        turnsRemaining = 6;
                        // Called here because do_command, which normally calls it, is not used on
                        // this path.
                        show_room();
                    }
                    else
                    {
                        szActionDescription += "******  B O O M ! ! !  ******\n" +
                            "Your efforts weren't in vain, but you failed to save your own life! You're dead!\n";
                        adventure_over();
                    }
                }
                else
                {
                    // When parsing fails, input_command has already written the error, so nothing
                    // is dispatched.
                    if (input_command(szCommand, out verb, out noun))
                    {
                        do_command(verb, noun);
                    }
                }
                textBox1.Text = string.Empty;
                trim_action_text();
                this.InvalidateVisual();
            }
        }

        // True if input is understandable, and autmotaically displays error output as needed.
        private bool input_command(string szCommand, out int verb, out NounType noun)
        {
            // The index of each entry is the verb number that do_command switches on. Synonyms
            // such as NORT and N sit in neighbouring slots.
            string[] verb_word = new string[]
            {
                "",			// 0 not used
                "NORT",		// 1
                "N",		// 2
                "SOUT",		// 3
                "S",		// 4
                "EAST",		// 5
                "E",		// 6
                "WEST",		// 7
                "W",		// 8
                "UP",		// 9
                "U",		// 10
                "DOWN",		// 11
                "D",		// 12
                "GET",		// 13
                "TAKE",		// 14
                ".",		// 15
                "DROP",		// 16
                "PUT",		// 17
                "LOOK",		// 18
                "L",		// 19
                "INVE",		// 20
                "I",		// 21
                "DIG",		// 22
                "TOUC",		// 23
                "FEEL",		// 24
                "OPEN",		// 25
                "WEAR",		// 26
                "WAVE",		// 27
                "USE",		// 28
                "GO",		// 29
                "STIC",		// 30
                "KILL",		// 31
                "THRO",		// 32
                "FRIS",		// 33
                "SEAR",		// 34
                "SHOW",		// 35
                "EXAM",		// 36
                "SUCK",		// 37
                "RUN",		// 38
                "WISH",		// 39
                "MAKE",		// 40
                "PLUC",		// 41
                "PAY",		// 42
                "HELP",		// 43
                "QUIT",		// 44
                "BRIB",		// 45
                "SWIN",		// 46
                "REMO",		// 47
                "SAVE",		// 48
                "LOAD",		// 49
                "READ",		// 50
                "HIT",		// 51
                "PUNC",		// 52
                "P",		// 53
                "BREA",		// 54
                "HYPN",		// 55
            };

            // Must stay in the same order as NounType, because a matched index is cast directly to
            // it. There are 49 entries, which equals NounType.last.
            string[] noun_word =
            {
                "",			// 0 not used
                "SHOV",		// 1
                "PYRA",		// 2
                "PORT",		// 3
                "CONT",		// 4
                "LEAD",		// 5
                "BOX",		// 6
                "VIAL",		// 7
                "LAKE",		// 8
                "OCTO",		// 9
                "CLER",		// 10
                "DAGG",		// 11
                "KNIF",		// 12
                "TURQ",		// 13
                "GEM",		// 14
                "GUAR",		// 15
                "PILL",		// 16
                "WAD",		// 17
                "MONE",		// 18
                "FIRE",		// 19
                "OPAL",		// 20
                "GATE",		// 21
                "CAGE",		// 22
                "COBR",		// 23
                "SUCK",		// 24
                "ATTE",		// 25
                "AIRP",		// 26
                "PLAN",		// 27
                "BUS",		// 28
                "STON",		// 29
                "BASI",		// 30
                "EYE",		// 31
                "BOWL",		// 32
                "ROCK",		// 33
                "WISH",		// 34
                "NORT",		// 35
                "SOUT",		// 36
                "EAST",		// 37
                "WEST",		// 38
                "UP",		// 39
                "DOWN",     // 40
                "INSC",     // 41
                "MUMM",		// 42
                "BAND",		// 43
                "LAW",		// 44
                "CHAO",		// 45
                "INVE",		// 46
                "FORC",		// 47
                "RUBB",		// 48
            };

            int i, j;
            string szTemp;

            verb = 0;
            noun = NounType.none;
            verb_str = string.Empty;
            noun_str = string.Empty;

            // The echo is written before parsing, so even rejected commands appear in the log with
            // the prompt.
            szActionDescription += "  ------> What now? " + szCommand + "\n";

            // Assume they wish to enter only one word,
            // e.g. movement, change inventory, etc.
            for (i = 0; i < szCommand.Length && szCommand[i] != ' '; i++)
            {
            }
            // i ends at the first space or at the end of the text, so the verb is everything
            // before the first space.
            verb_str = szCommand.Substring(0, i);

            // Look for a noun only if the verb is shorter than 30 characters.
            if (i < 30)
            {
                for (j = i; j < szCommand.Length && szCommand[j] == ' '; j++)
                {
                }
                if (j < szCommand.Length)
                {
                    noun_str = szCommand.Substring(j);
                }
            }

            // Compare 4-letter of each verb word against 4-letter input.
            szTemp = verb_str;
            // Only the first four characters are kept, so "NORTH" and "NORT" both match entry 1.
            if (szTemp.Length > 4)
            {
                szTemp = szTemp.Substring(0, 4);
            }
            szTemp = szTemp.ToUpper();

            // This performs an implict mapping of words to enum values.
            for (i = 1; i < verb_word.Length && szTemp != verb_word[i]; i++) ;

            // Check to see whether input matched a verb.
            if (i < verb_word.Length)
            {
                verb = i;
            }
            else
            {
                szActionDescription += "I don't know how to \"" + verb_str + "\" something.\n";
                return false; // Did not match any verb.
            }

            // User specified more than one word? Return noun too.
            if (noun_str != string.Empty)
            {
                // Repeat actions for noun.
                szTemp = noun_str;
                if (szTemp.Length > 4)
                {
                    szTemp = szTemp.Substring(0, 4);
                }

                szTemp = szTemp.ToUpper();
                // Searches from none + 1 up to last, the same range as the noun_word indices.
                for (i = (int)NounType.none + 1; i < (int)NounType.last && szTemp != noun_word[i]; i++) ;

                if (i < (int)NounType.last)
                {
                    noun = (NounType)i;
                }
                else
                {
                    szActionDescription += "I don't know what \"" + noun_str + "\" is.\n";
                    return false; // Return immediately for noun only.
                }
            }

            // Countdown remaining turns.
            if (turnsRemaining > 0)
            {
                turnsRemaining--;
                szActionDescription += "You have " + turnsRemaining + " seconds!\n";
                if (turnsRemaining == 0)
                {
                    szActionDescription += "******  B O O M ! ! !  ******\n" +
                        "Your efforts weren't in vain, but you failed to save your own life! You're dead!\n";
                    adventure_over();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps verb numbers to verb methods, with synonyms sharing a case. input_command only
        /// produces numbers 1 to 55, and every path ends in show_room, so the room text and the
        /// possession check are updated after each command.
        /// </summary>
        private void do_command(int verb, NounType noun)
        {
            switch (verb)
            {
                case 1:
                case 2: // norTh
                    move_dir(0);
                    break;
                case 3:
                case 4: // Souf
                    move_dir(1);
                    break;
                case 5:
                case 6: // East
                    move_dir(2);
                    break;
                case 7:
                case 8: // West
                    move_dir(3);
                    break;
                case 9:
                case 10: // Up
                    move_dir(4);
                    break;
                case 11:
                case 12: // Down
                    move_dir(5);
                    break;

                case 13:
                case 14: // Get takE
                case 15: // .
                    verb_take(noun);
                    break;

                case 16:
                case 17: // put Drop
                    verb_drop(noun);
                    break;

                case 18:
                case 19: // lookLook
                    verb_look(noun);
                    break;

                case 20:
                case 21: // Inventory
                    verb_inventory();
                    break;

                case 22: // Dig
                    verb_dig();
                    break;

                case 23:
                case 24: // touch feel
                    verb_touch(noun);
                    break;

                case 25: // open
                    verb_open(noun);
                    break;

                case 26: // wearing
                    verb_wear(noun);
                    break;

                case 27: // wave
                    verb_wave(noun);
                    break;

                case 28: // use
                    verb_use(noun);
                    break;

                case 29: // go
                    verb_go(noun);
                    break;

                case 30: // stick
                    verb_stick(noun);
                    break;

                case 31: // kill
                    verb_kill(noun);
                    break;

                case 32: // throw
                    verb_throw(noun);
                    break;

                case 33:
                case 34: // frisk SEARch
                    verb_frisk(noun);
                    break;

                case 35: // show
                    verb_show(noun);
                    break;

                case 36: // examine
                    verb_look(noun);
                    break;

                case 37: // suck
                    verb_suck(noun);
                    break;

                case 38: // run
                    // RUN only matters in the about-to-blow mode, which textBox1_KeyDown handles
                    // before any parsing.
                    szActionDescription += "Not YET!!!\n";
                    break;

                case 39: // wish
                    verb_wish();
                    break;

                case 40: // make
                    verb_make(noun);
                    break;

                case 41: // pluck
                    verb_pluck();
                    break;

                case 42: // pay
                    verb_pay(noun);
                    break;

                case 43: // help
                    verb_help();
                    break;

                case 44: // quit
                    szActionDescription += "Coward!\n";
                    adventure_over();
                    break;

                case 45: // Bribe
                    verb_pay(noun);
                    break;

                case 46: // sWing
                    verb_wave(noun);
                    break;

                case 47: // remove
                    verb_remove(noun);
                    break;

                case 48: // save
                    verb_save();
                    break;

                case 49: // load
                    verb_load();
                    break;

                case 50: // read
                    verb_read(noun);
                    break;

                case 51:
                case 52: // hit punch
                    verb_hit(noun);
                    break;

                case 53: // P
                    verb_drop(noun);
                    break;

                case 54: // break
                    verb_break(noun);
                    break;

                case 55: // hypnotize
                    verb_hypnotize(noun);
                    break;
            }

            show_room();
        }

        /// <summary>
        /// Checks in order: the room has no exit that way, the awake octopus is here, the attendant
        /// blocks going south from room 11 without Law, the awake cobra is here, or the mummy is
        /// here. The first one that applies stops the move. Only when none applies does cp change.
        /// </summary>
        private void move_dir(int direc)
        {
            if (p[cp].exit[direc] == 0)
            {
                szActionDescription += "There is no way to go that direction.\n";
            }
            else if (ob[7].room == cp)
            {
                szActionDescription += "The octopus has you in a tight bind with its tentacles!\n";
            }
            else if (direc == 1 && cp == 11 && !usingThePowerOfLaw)
            {
                szActionDescription += "The gate attendant won't let you through without a ticket.\n";
            }
            else if (ob[20].room == cp)
            {
                szActionDescription += "The cobra won't let you leave!\n";
            }
            else if (ob[36].room == cp)
            {
                szActionDescription += "The mummy won't let you leave!\n";
            }
            else
            {
                usingThePowerOfLaw = false; // Power resets as you leave a room.

                if (cp == 4)
                {
                    // Whatever the direction, leaving room 4 lands wherever the pyramid object
                    // lies, which is room 3 at the start.
                    cp = ob[2].room; // Go to pyramid after leaving tomb chamber.
                }
                else
                {
                    cp = p[cp].exit[direc];
                }

                szActionDescription += "Ok\n";
            }
        }

        /// <summary>
        /// Uses the verb as typed, for example "get what?".
        /// </summary>
        private void verb_what()
        {
            szActionDescription += (verb_str + " what?\n");
        }

        /// <summary>
        /// Returns the object number for the nouns of objects that can be carried, and 0 for any
        /// other noun. For CONT and SUCK it picks one of two state pairs: the first form if it is
        /// in the given room, otherwise the second. Callers pass cp when taking and 23 when
        /// dropping. For example, after the venom is collected, object 3 is in room 0, so CONT maps
        /// to 21.
        /// </summary>
        private int MapNounToObject(NounType noun, int room)
        {
	        switch(noun)
	        {
                case NounType.SHOV: return 1;
                case NounType.CONT: return (ob[3].room == room ? 3 : 21);
                case NounType.LEAD:
                case NounType.BOX: return 4;
                case NounType.VIAL: return 5;
                case NounType.DAGG:
                case NounType.KNIF: return 10;
                case NounType.TURQ:
                case NounType.GEM: return 11;
                case NounType.PILL: return 13;
                case NounType.WAD:
                case NounType.MONE: return 15;
                case NounType.FIRE:
                case NounType.OPAL: return 16;
                case NounType.SUCK: return (ob[22].room == room ? 22 : 23);
                case NounType.STON: return 27;
                case NounType.EYE: return 29;
                case NounType.BOWL: return 31;
                case NounType.ROCK:
                case NounType.WISH: return 32;
                case NounType.BAND: return 37;
	        }
	
	        return 0;
        }

        /// <summary>
        /// The mixture glows when gem 11, opal 16, venom 21, ink 23, eye 29 and bowl 31 all lie in
        /// room 1. The message appears only when glowing starts, and taking any of them clears the
        /// flag. verb_take and verb_drop call this after each move.
        /// </summary>
        private void check_glow()
        {
	        if(ob[11].room==1 && ob[16].room == 1 && ob[21].room == 1 && ob[23].room == 1 && ob[29].room == 1 && ob[31].room == 1)
	        {
		        if(!mixtureGlowing)
		        {
			        szActionDescription += "The mixture has begun to glow deep red.\n";
			        mixtureGlowing =  true;
		        }
	        }
	        else
		        mixtureGlowing = false;
        }

        /// <summary>
        /// Rejects the command with a message for no noun, fixed things and direction nouns. It
        /// then enforces the carry limit, the clerk's rule and the pyramid's rule before moving the
        /// object to room 23. Taking the lead box or the money can trigger the mummy or wake the
        /// guard.
        /// </summary>
        private void verb_take(NounType noun)
        {
	        int i, j;

	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        // TAKE INVENTORY is treated as the INVENTORY verb, which the carry-limit message
	        // suggests.
	        if(noun == NounType.INVE)
	        {
		        verb_inventory();
		        return;
	        }

	        // noun > BAND covers LAW, CHAO, FORC and RUBB. INVE is also past BAND but has already
	        // been handled above.
	        if(noun == NounType.PORT || noun == NounType.LAKE || noun == NounType.OCTO || noun == NounType.CLER
		        || noun == NounType.GUAR || noun == NounType.GATE || noun == NounType.CAGE || noun == NounType.COBR
		        || noun == NounType.ATTE || noun == NounType.AIRP || noun == NounType.PLAN
		        || noun == NounType.BUS || noun == NounType.BASI || noun == NounType.INSC
		        || noun == NounType.MUMM || noun > NounType.BAND)
	        {
		        szActionDescription += "It's beyond your power to do that.\n";
		        return;
	        }

	        // NORT through UP share one reply; DOWN is kept apart for its own joke.
	        if(noun >= NounType.NORT && noun <= NounType.UP)
	        {
		        szActionDescription += "I don't get it.\n";
		        return;
	        }

	        if(noun == NounType.DOWN)
	        {
		        szActionDescription += "... and boogie!\n";
		        return;
	        }

	        // Check to see whether inventory is full, limit to seven (7) items.
	        for(j=0, i=1; i <= 32; i++)
	        {
		        if(ob[i].room==23)
			        j++;
	        }

	        if(ob[37].room == 23) // Count wrapping as one extra item.
		        j++;

	        if(j > 6)
	        {
		        szActionDescription += "You are currently holding too much. Try: TAKE INVENTORY\n";
		        return;
	        }

	        // Clerk blocks your way if not yet hypnotized.
	        if(ob[8].room == cp && noun >= NounType.DAGG && noun <= NounType.PILL)
	        {
		        szActionDescription += "The clerk says you'll have to pay cash.\n";
		        return;
	        }

	        // The pyramid can be lifted only while the Law–Chaos battle (object 35) is in play
	        // anywhere, which verb_throw starts by putting it in room 1.
	        if(noun==NounType.PYRA) // USE the Law power to move it.
	        {
		        if(ob[2].room != cp)
		        {
			        szActionDescription += "You don't see it here.\n";
		        }
		        else if(ob[35].room > 0)
		        {
			        ob[2].room = 23;
			        szActionDescription += "With a great warring strength, you lift the pyramid!\n";
		        }
		        else if(wearingVial)
		        {
			        szActionDescription += "Your Chaotic strength can budge it, but not lift it.\n";
		        }
		        else
		        {
			        szActionDescription += "Too big!\n";
		        }

		        return;
	        }

	        // Nouns with no object map to entry 0, whose room is 0, so the check below answers
	        // "You don't see it here."
	        i = MapNounToObject(noun, cp);

	        if(ob[i].room != cp)
	        {
		        szActionDescription += "You don't see it here.\n";
		        return;
	        }

	        szActionDescription += "Ok\n";
	        ob[i].room = 23;
	        check_glow();

	        // Wake up mummy.
	        if (i == 4 && ob[36].room != 4 && ob[37].room == 0)
	        {
		        szActionDescription += "A mummy has come to life!\n";
		        ob[36].room = cp;
	        }

	        // Wake up guard with pill.
	        if(i==15 && ob[14].room == cp)
	        {
		        szActionDescription += "The guard instantly wakes up, and says he'll give you anything if you:\n" +
			        "(1) -- don't tell his boss he was sleeping on the job, and\n" +
			        "(2) -- bribe him.\n";
		        ob[14].room =0;
                ob[12].room = cp;
	        }
        }

        /// <summary>
        /// Lists every carried object using the same 77-character wrapping as show_room, and notes
        /// separately when the vial is worn.
        /// </summary>
        private void verb_inventory()
        {
	        int i;
	        bool b;
	        int len;

	        szActionDescription += "You are currently holding the following:\n";

	        b=false;
	        len = 0;
	        for(i=0; i < ob.Length; i++)
	        {
		        if(ob[i].room == 23)
		        {
			        b = true;

			        if(ob[i].name.Length + len > 77)
			        {
				        szActionDescription += "\n";
				        len = 0;
			        }

			        szActionDescription += ob[i].name + ".  ";

			        len += ob[i].name.Length + 3;
		        }
	        }

	        if(!b)
		        szActionDescription += "Nothing at all";

	        szActionDescription += "\n";

	        if (wearingVial)
		        szActionDescription += "(You're wearing the vial)\n";
        }

        /// <summary>
        /// Moves a carried object into the current room. It serves DROP, PUT and P, and verb_throw
        /// uses it as the fallback for most nouns. Dropping the vial on the dune while the mixture
        /// glows arms the explosion.
        /// </summary>
        private void verb_drop(NounType noun)
        {
	        int i;

	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun >= NounType.NORT && noun <= NounType.UP)
	        {
		        szActionDescription += "I don't get it.\n";
		        return;
	        }

	        if(noun == NounType.DOWN)
	        {
		        // Compares the whole typed verb, so "put" gets one joke and "drop" or "p" get the
		        // other.
		        if(verb_str.ToUpper() == "PUT")
			        szActionDescription += "You're ugly and your mother dresses you funny.\n";
		        else
			        szActionDescription += "You flatten yourself against the ground, then get back up, embarrassed.\n";

		        return;
	        }

	        // Passing 23 makes the paired nouns pick whichever form is being carried.
	        i = MapNounToObject(noun, 23);

	        if(ob[i].room != 23)
	        {
		        szActionDescription += "You don't have it.\n";
		        return;
	        }

	        szActionDescription += "Ok\n";
	        ob[i].room = cp;
	        check_glow();

	        // Only allow Chaos to take over vial near sand dune.
	        if(i == 5)
	        {
		        // Taking the vial off the neck happens as part of dropping it.
		        wearingVial = false;

		        if (cp == 1 && mixtureGlowing)
		        {
			        szActionDescription += "The vial vibrates, getting ready to explode. Oh, by the way --\n** YET ** !!\n";
			        // From now on the next Enter is read by the about-to-blow branch of
			        // textBox1_KeyDown, not by the parser.
			        itsAboutToBlow = true;
		        }
	        }
        }

        /// <summary>
        /// Serves LOOK, L and EXAM. Nouns without a case, including no noun at all, get "You see
        /// nothing special."
        /// </summary>
        private void verb_look(NounType noun)
        {
	        switch(noun)
	        {
	        case NounType.PYRA:
	        case NounType.PORT:
		        // The inscription can be seen whether the pyramid is in this room or carried.
		        if(ob[2].room != cp && ob[2].room != 23)
			        szActionDescription += "You don't see it here.\n";
		        else
			        szActionDescription += "The portal has a golden inscription.\n";
		        break;

	        case NounType.GUAR:
		        // Only the sleeping guard (14) counts here; the awake or distracted guard is
		        // reported as absent.
		        if(ob[14].room != cp)
			        szActionDescription += "You don't see one of those here.\n";
		        else
			        szActionDescription += "Try frisking him.\n";
		        break;

	        case NounType.VIAL:
		        if(ob[5].room != 23)
			        szActionDescription += "You don't have it.\n";
		        else
			        szActionDescription += "The vial is in the shape of an octagonal, highly polished cone with a thick,\n" +
						        "glasslike shell containing a scintillating red liquid. The chain will easily\n" +
						        "fit around your neck, but attempting this seems deadly.\n";
		        break;

	        case NounType.LAKE:
		        if(ob[6].room != cp)
			        szActionDescription += "You don't see one of those here.\n";
		        else
			        szActionDescription += "There is something big at the bottom of it.\n";
		        break;

	        case NounType.LEAD:
	        case NounType.BOX:
		        verb_open(noun); // Look inside will open a closed box, and tell you what's inside.
		        break;

	        case NounType.BASI: // Death by lookING-at!!!
		        // The stone basilisk is checked first, so looking is harmless after SHOW STONE;
		        // looking at the live one ends the game.
		        if(ob[30].room == cp)
			        szActionDescription += "You see nothing special.\n";
		        else if(ob[28].room != cp)
			        szActionDescription += "You don't see one of those here.\n";
		        else
		        {
			        szActionDescription += "Zap! You have just been turned to stone!!\n";
			        adventure_over();
		        }
		        break;

	        default:
		        szActionDescription += "You see nothing special.\n";
		        break;
	        }
        }

        /// <summary>
        /// The lead box must be carried. It gives up the vial, and Law's instructions, only while
        /// the vial is still in room 0. The gate asks what to open it with and needs the answer
        /// VIAL plus the vial in hand.
        /// </summary>
        private void verb_open(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        // Need to have box before you can find the vial.
	        if(noun == NounType.LEAD || noun == NounType.BOX)
	        {
		        if(ob[4].room != 23)
		        {
			        szActionDescription += "You don't have it.\n";
		        }
		        else if(ob[5].room != 0)
		        {
			        szActionDescription += "You see nothing special.\n";
		        }
		        else
		        {
			        szActionDescription += "It has a " + ob[5].name + " in it.\n";
			        // The vial goes straight into the inventory, so the carry limit in verb_take
			        // does not apply to it.
			        ob[5].room = 23;

			        szActionDescription += "   Suddenly, the spirit of \"Law\" appears, and says:\n" +
				        "The vial is controlled by \"Chaos,\" the bad guy. To destroy the vial (although\n" +
				        "it may give you a little strength to escape), you must get the following\n" +
				        "ingredients:\n   Turquois gem, fire opal, cobra venom, basilisk eye, and octopus ink.\n" +
				        "Combine these by an alabaster bowl, then put the vial in, and *RUN*!!\n";
		        }
	        }
	        else if(noun == NounType.GATE)
	        {
		        WithWhatPrompt wt;

		        if(ob[17].room != cp)
		        {
			        szActionDescription += "You don't see it here.\n";
			        return;
		        }

		        wt = new WithWhatPrompt();
		        wt.ShowDialog();

		        // The whole answer is compared in upper case, so "vial" works but "the vial" does
		        // not.
		        if(wt.Response.ToUpper()=="VIAL")
		        {
			        if(ob[5].room != 23)
			        {
				        szActionDescription += "You don't have it.\n";
			        }
			        else
			        {
				        szActionDescription += "Creeeek!\n";
				        ob[17].room = 0;
				        // The gate object is in room 10, so cp is 10 here and room 10 gains an
				        // East exit to the zoo. verb_save stores this exit.
				        p[cp].exit[2] = 20;
			        }
		        }
		        else
		        {
			        szActionDescription += "Sorry, no go.\n";
		        }
	        }
	        else
	        {
		        szActionDescription += "It can't be opened.\n";
	        }
        }

        /// <summary>
        /// Needs the shovel. On the dune, with no battle in play, the player falls into room 3,
        /// which has no exits. With the battle in play, digging sets Down from room 1 and Up from
        /// room 3, making a two-way tunnel. In room 3 only wearing the vial lets the player climb
        /// back.
        /// </summary>
        private void verb_dig()
        {
	        if(ob[1].room != 23) // Shovel
		        szActionDescription += "You have nothing to dig with.\n";
	        else if(cp==1)
	        {
		        if(ob[35].room == 0) // No Law benefit to get through sand.
		        {
			        szActionDescription += "Crash!! You fall through the sand, and it piles back on top of you.\n";
			        cp = 3;
		        }
		        else
		        {
			        p[cp].exit[5] = 3;
			        cp = 3;
			        p[cp].exit[4] = 1;
			        szActionDescription += "You've made a tunnel right through the sand dune! That's Incredible!!\n";
		        }
	        }
	        else if(cp == 3)
	        {
		        if(!wearingVial)
			        szActionDescription += "You don't have the strength to get back out.\n";
		        else
		        {
			        szActionDescription += "ROWWWWR! With a surge of greath strength, you get back to the sand dune!!\n";
			        cp = 1;
		        }
	        }
	        else
		        szActionDescription += "You found nothing.\n";
        }

        /// <summary>
        /// Touching the portal while the pyramid is in this room takes the player into the tomb
        /// chamber, room 4. Touching anything else just answers Ok.
        /// </summary>
        private void verb_touch(NounType noun)
        {
	        if(noun == NounType.none)
		        verb_what();
	        else if(noun != NounType.PORT)
		        szActionDescription += "Ok\n";
	        else if(ob[2].room != cp)
		        szActionDescription += "You don't see it here.\n";
	        else
	        {
		        szActionDescription += "The portal dematerializes with a \"Whoosh!\". Evidently the pyramid was sealed in\n" +
						        "a vacuum. You scurry through the portal just before the outside materializes\n" +
						        "again.\n";
		        cp = 4;
	        }
        }

        /// <summary>
        /// Wearing is only a flag; the vial stays in the inventory. The flag matters to show_room,
        /// verb_dig, verb_hit and verb_take.
        /// </summary>
        private void verb_wear(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
	        }
	        else
	        {
		        if(noun != NounType.VIAL)
		        {
			        szActionDescription += "You can't wear a " + noun_str + "\n";
		        }
		        else if (ob[5].room != 23)
		        {
			        szActionDescription += "You don't have it.\n";
		        }
		        else
		        {
			        szActionDescription += "Ok\n";
			        wearingVial = true;
		        }
	        }
        }

        /// <summary>
        /// Serves WAVE and SWING. Waving the carried vial near the clerk swaps object 8 for the
        /// hypnotized clerk 9, which lifts the payment block in verb_take.
        /// </summary>
        private void verb_wave(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun != NounType.VIAL)
	        {
		        szActionDescription += "It's beyond your power to do that.\n";
		        return;
	        }

	        if(ob[5].room != 23)
	        {
		        szActionDescription += "You don't have it.\n";
		        return;
	        }

	        if(ob[8].room != cp) // Clerk's not here.
	        {
		        szActionDescription += "Nothing happens.\n";
		        return;
	        }

	        szActionDescription += "The clerk is now hypnotized.\n";

	        ob[9].room = cp; // Hypnotized clerk.
	        ob[8].room = 0; // Hide old clerk.
        }

        /// <summary>
        /// USE LAW sets usingThePowerOfLaw, but not in rooms 1–4 or on the mountain top (8); there
        /// the reply depends on whether the battle is in play. Beside the awake guard it also turns
        /// him into the distracted guard (33). USE CHAO ends the game at once.
        /// </summary>
        private void verb_use(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun == NounType.CHAO)
	        {
		        szActionDescription += "The powers of the vial have taken over your body! You're posessed by Chaos!!!\n";
		        adventure_over();
		        return;
	        }

	        if(noun == NounType.FORC)
	        {
		        szActionDescription += "Sorry. That Adventure takes place:\n" +
						        "\"A long time ago, in a galaxy far, far away....\"\n";
		        return;
	        }

	        if(noun != NounType.LAW)
	        {
		        szActionDescription += "Nothing happens.\n";
		        return;
	        }

	        if(cp < 5 || cp == 8)
	        {
		        if(ob[35].room != 0) // Law not fighting in this area.
			        szActionDescription += "That's already being done....\n";
		        else
			        szActionDescription += "Sorry. There seems to be some Chaotic interference in this area.\n";
	        }
	        else
	        {
		        usingThePowerOfLaw = true;

		        // Distract the guard momentarily.
		        if(ob[12].room == cp)
		        {
			        szActionDescription += "The guard is off-guard!\n";
			        ob[12].room = 0;
			        ob[33].room = cp;
		        }
		        else if(ob[24].room == cp) // Make gate attendant be nicer.
		        {
			        // The attendant is not changed; the flag set above is what move_dir checks to
			        // let the player through.
			        szActionDescription += "The gate attendant seems friendlier already!\n";
		        }
		        else
			        szActionDescription += "Ok\n";
	        }
        }

        /// <summary>
        /// Handles GO with a noun. The lake needs Law and no basilisk here, the cage leads into
        /// room 21, and the plane and bus each swap between their two end rooms. Direction nouns go
        /// on to move_dir.
        /// </summary>
        private void verb_go(NounType noun)
        {
	        switch(noun)
	        {
	        case NounType.none:
		        verb_what();
		        break;

	        case NounType.LAKE:
		        if(ob[6].room != cp)
			        szActionDescription += "You don't see one of those here.\n";
		        else if (ob[28].room == cp)
			        szActionDescription += "The basilisk won't let you.\n";
		        else if (!usingThePowerOfLaw)
			        szActionDescription += "You would drown!  What do you think you are, a god?\n";
		        else // Use Power of Law to swim through lake.
			        cp = 7;
		        break;

	        case NounType.CAGE:
		        if(ob[18].room != cp)
			        szActionDescription += "You don't see one of those here.\n";
		        else
			        cp = 21;
		        break;

	        case NounType.AIRP:
	        case NounType.PLAN:
		        if(ob[25].room != cp && ob[38].room != cp)
			        szActionDescription += "You don't see one of those here.\n";
		        else
		        {
			        szActionDescription += "Ok. You fly through the air, and land somewhere else.\n";

			        // Any use of the plane that does not start from 13 lands in 13; for example,
			        // from 12 it goes to 13 and from 13 back to 12.
			        if(cp == 13)
				        cp = 12;
			        else
				        cp = 13;
		        }
		        break;

	        case NounType.BUS:
		        if(ob[26].room != cp && ob[39].room != cp)
			        szActionDescription += "You don't see one of those here.\n";
		        else
		        {
			        szActionDescription += "Ok. You ride for a while, then get off somewhere else.\n";

			        if(cp == 14)
				        cp = 15;
			        else
				        cp = 14;
		        }
		        break;

	        case NounType.NORT:
	        case NounType.SOUT:
	        case NounType.EAST:
	        case NounType.WEST:
	        case NounType.UP:
	        case NounType.DOWN:
		        // NORT is 35, so NORT..DOWN become 0..5, the same order as the exit array.
		        move_dir((int)noun - (int)NounType.NORT);
		        break;

	        default:
		        szActionDescription += "You can't go to a " + noun_str + ".\n";
		        break;
	        }
        }

        /// <summary>
        /// Collects venom from the sleeping cobra into the carried container. The answer to the
        /// prompt must start with CONT. The container becomes the venom container (3 to 21), and
        /// the cobra wakes (19 to 20), which stops move_dir from letting the player leave.
        /// </summary>
        private void verb_stick(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun != NounType.COBR)
	        {
		        szActionDescription += "It didn't stick.\n";
		        return;
	        }

	        if(ob[20].room == cp)
	        {
		        szActionDescription +="Are you crazy? One bite and you're dead!\n";
		        return;
	        }

	        if(ob[19].room != cp) // Sleeping cobra.
	        {
		        szActionDescription += "You don't see it here.\n";
		        return;
	        }

	        WithWhatPrompt wt = new WithWhatPrompt();
	        wt.PromptText = "Into where? (1 word)";
	        wt.ShowDialog();

	        // The length test comes first because Substring(0, 4) would throw on an answer shorter
	        // than four characters.
	        if(wt.Response.Length < 4 || wt.Response.Substring(0, 4).ToUpper() != "CONT")
	        {
		        szActionDescription += "Sorry, no go.\n";
		        return;
	        }

	        if(ob[3].room != 23) // Container
	        {
		        szActionDescription += "You don't have it.\n";
		        return;
	        }

	        szActionDescription += "Squirtt! The container fills with venom, and just as quickly, the cobra awakes!\n";
	        ob[3].room = 0;
	        ob[21].room = 23;

	        ob[19].room = 0; // Sleeping cobra.
	        ob[20].room = cp; // Awake cobra.
        }

        /// <summary>
        /// Needs the dagger. Only the awake cobra can be killed, and only while Law is in use; this
        /// removes it so the player can leave the cage.
        /// </summary>
        private void verb_kill(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        // Octopus and mummy get this reply before the dagger check, so it does not depend on
	        // what is carried.
	        if(noun == NounType.OCTO || noun == NounType.MUMM)
	        {
		        szActionDescription += "Be more specific.\n";
		        return;
	        }

	        if(ob[10].room != 23) // Dagger
	        {
		        szActionDescription += "You have nothing to kill with!\n";
		        return;
	        }

	        if(noun == NounType.BASI)
		        szActionDescription += "Sorry -- too tough!\n";
	        else if(noun != NounType.COBR)
		        szActionDescription += "I cannot allow you to do that, Frodo.\n";
	        else if(ob[19].room == cp) // Sleeping cobra.
	        {
		        szActionDescription += "The venom needs to be from a live cobra to work. If you were to kill this one,\n" +
					        "it would be useless.\n";
	        }
	        else if(ob[20].room != cp) // Awake cobra.
	        {
		        szActionDescription += "You don't see one of those here.\n";
	        }
	        else if(!usingThePowerOfLaw)
	        {
		        szActionDescription += "The cobra withstands your blows!\n";
	        }
	        else
	        {
		        szActionDescription += "Sparrrk! The cobra vanishes in a cloud of electrical smoke!!\n";
		        ob[20].room = 0;
	        }
        }

        /// <summary>
        /// THROW UP is a joke. The pill goes into the distracted guard's Thermos and puts him to
        /// sleep. The dagger thrown at the awake octopus frees the player to room 1 and starts the
        /// Law–Chaos battle. The pyramid thrown on the dune during the battle ends it. In every
        /// other case the noun is simply dropped.
        /// </summary>
        private void verb_throw(NounType noun)
        {
	        if(noun == NounType.UP)
	        {
		        szActionDescription += "Barf!\n";
		        return;
	        }

	        if(noun == NounType.PILL)
	        {
		        if(ob[33].room != cp) // Distracted guard.
		        {
			        // Without the distracted guard here, throwing the pill is a plain drop.
			        verb_drop(noun);
		        }
		        else if(ob[13].room != 23)
		        {
			        szActionDescription += "You don't have it.\n";
		        }
		        else
		        {
			        szActionDescription += "The pill lands in the guard's Thermos, he drinks, and promptly falls asleep.\n";
			        ob[33].room = 0;
			        ob[14].room = cp;
			        ob[13].room = 0;
		        }
		        return;
	        }

	        if(noun == NounType.DAGG || noun == NounType.KNIF)
	        {
		        if(ob[7].room != cp) // Octopus not here.
		        {
			        verb_drop(noun);
		        }
		        else if(ob[10].room != 23)
		        {
			        szActionDescription += "You don't have it.\n";
		        }
		        else
		        {
			        ob[10].room = 0;
			        // The player moves straight to room 1, and the awake octopus stays in room 7.
			        cp = 1;
			        szActionDescription += "Arrg! The dagger lodges into the octopus, and allows you to escape north!\n" +
				        "   Suddenly, Law and Chaos appear to the west and east respectively in the\n" +
				        "forms of giants. They start battling it out with lightning, but quickly reach a\n" +
				        "stalemate. In the confusion, Law gives you great strength.\n";
			        // Object 35 in room 1 is the in-play marker that verb_take, verb_dig,
			        // verb_use, verb_help and this method test.
			        ob[35].room = 1;
		        }
		        return;
	        }

	        if(noun == NounType.PYRA)
	        {
		        // Only on the dune (cp <= 1) during the battle; otherwise the code falls through
		        // to verb_drop below.
		        if(cp <= 1 && ob[35].room != 0)
		        {
			        if(ob[2].room != 23) // Pyramid
			        {
				        szActionDescription += "You don't have it.\n";
			        }
			        else
			        {
				        szActionDescription += "Whump! Chaos is down! Law wins the fight, and says:\n" +
					        "\"Make the mixture here!\"  P.S.: Why not look at the debris of the pyramid?\n";
				        ob[2].room = 0;

				        // The bowl and the rubble show up on the mountain top, room 8. The bowl is
				        // the last ingredient check_glow needs in room 1.
				        ob[31].room = 8; // Bowl now on Mt. Top.
				        ob[35].room = 0; // Battle is over.
				        ob[40].room = 8; // Pyramid rubble
			        }
			        return;
		        }
	        }

	        verb_drop(noun);
        }

        /// <summary>
        /// Searching the sleeping guard makes the money appear once, on the floor of the room
        /// rather than in the inventory. The awake or distracted guard stops the search.
        /// </summary>
        private void verb_frisk(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun != NounType.GUAR)
	        {
		        szActionDescription += "Sorry, no can do.\n";
		        return;
	        }
	
	        if(ob[33].room == cp || ob[12].room == cp)
	        {
		        szActionDescription += "Guard won't let you.\n";
		        return;
	        }
	
	        if (ob[14].room != cp) // Sleeping guard
	        {
		        szActionDescription += "You don't see him or her here.\n";
		        return;
	        }
	
	        // Any nonzero room means the money has already come into play, wherever it is now.
	        if (ob[15].room != 0) // Already actually have it.
	        {
		        szActionDescription += "You found nothing.\n";
		        return;
	        }

	        szActionDescription +="A " + ob[15].name + " fell out.\n";
	        ob[15].room = cp; // Make it now visible.
        }

        /// <summary>
        /// Showing the carried stone to the live basilisk turns it to stone (28 to 30). After that,
        /// verb_go allows the lake, and verb_pluck answers "not yet", since both check for object
        /// 28.
        /// </summary>
        private void verb_show(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }
	        
	        if(noun != NounType.STON) // Mirror
	        {
		        szActionDescription += "Unshowable.\n";
		        return;
	        }

	        if(ob[27].room != 23)
	        {
		        szActionDescription += "You don't have one of those.\n";
		        return;
	        }

	        if(ob[28].room != cp) // Basilisk
	        {
		        szActionDescription += "Nothing happens.\n";
		        return;
	        }

	        szActionDescription += "Zap! The \"mirror\" has just transformed the basilisk to stone via its own gaze!\n";

	        ob[28].room = 0; // Get rid of basilisk.
	        ob[30].room = cp; // Replace with stone basilisk.
        }

        /// <summary>
        /// The noun is ignored; the carried sucker and the sleeping octopus here are all that
        /// matter. The sucker becomes the ink sucker (22 to 23), and the octopus wakes (34 to 7),
        /// which then holds the player in move_dir until the dagger is thrown.
        /// </summary>
        private void verb_suck(NounType noun)
        {
	        if(ob[22].room != 23) // Liquid sucker
	        {
		        szActionDescription += "You have nothing to suck with.\n";
		        return;
	        }

	        if(ob[34].room != cp) // Sleeping octopus
	        {
		        szActionDescription += "There is nothing here to suck.\n";
		        return;
	        }

	        // Wake up the octopus, and expose the octopus ink.
	        szActionDescription += "Whooosh! The octopus woke up!!\n";

	        ob[22].room = 0; // Get rid of container.
	        ob[23].room = 23; // Container full of octopus ink.
	        ob[34].room =0; // Get rid of sleeping octopus.
	        ob[7].room = cp; // Add an octopus (now it's alive).
        }

        /// <summary>
        /// The winning move: the wishing rock must be here or carried. It is reached by WISH or
        /// MAKE WISH.
        /// </summary>
        private void verb_wish()
        {
	        if(ob[32].room != cp && ob[32].room != 23) // Neither here nor on me.
	        {
		        szActionDescription += "You can't do that ... yet!\n";
		        return;
	        }

	        szActionDescription += "In a soundless concussion of darkness, you find yourself on the far side of the\n" +
					        "mountain! The victory is yours -- and the galaxy's.\n";
	        adventure_over();
        }

        /// <summary>
        /// Only MAKE WISH (or MAKE ROCK's prefix match to WISH) means anything; everything else
        /// gets "Huh?".
        /// </summary>
        private void verb_make(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun!=NounType.WISH) // Wishing Rock
	        {
		        szActionDescription += "Huh?\n";
		        return;
	        }
	
	        verb_wish(); // Only wish when we are in the right place.
        }

        /// <summary>
        /// Works only with the live basilisk here, and only once: once the eye has left room 0, the
        /// next try is refused.
        /// </summary>
        private void verb_pluck()
        {
	        if(ob[28].room != cp) // Basilisk
	        {
		        szActionDescription += "You can't do that ... yet!\n";
		        return;
	        }
	
	        if(ob[29].room != 0) // Only one possible use.
	        {
		        szActionDescription += "Already been done.\n";
		        return;
	        }

	        szActionDescription += "Pook! One of its eyes pops out in your hand, but instantly grows back!\n" +
					        "It's mad, now!!\n";

	        ob[29].room = 23; // Eye goes into your inventory.
        }

        /// <summary>
        /// Serves PAY and BRIBE, and needs the money in hand. With no noun or GUAR, the awake guard
        /// (12) here takes the money and the fire opal goes into the inventory. Any other noun
        /// fails without spending anything.
        /// </summary>
        private void verb_pay(NounType noun)
        {
	        if(ob[15].room != 23) // No money to pay with.
	        {
		        szActionDescription += "You have nothing to " + noun_str + " with.\n";
		        return;
	        }

	        switch(noun)
	        {
	        case NounType.none:
	        case NounType.GUAR:
		        if(ob[12].room != cp) // Awake guard.
		        {
			        szActionDescription += "How?\n";
		        }
		        else
		        {
			        szActionDescription += "He says, \"Thanks!\", goes into the store, and gives you a fire opal. He\n" +
						        "promptly \"forgets\" you and goes back on duty.\n";
			        ob[15].room = 0; // get rid of hand-held wad of money
			        ob[16].room = 23; // get fire opal from guard's cell
		        }
		        break;

	        default:
		        szActionDescription += "That wouldn't do any good anyway.\n"; // Bribing fails.
		        break;
	        }
        }

        /// <summary>
        /// Gives the first hint whose condition matches, checked in this order: the battle is in
        /// play, the clerk is still unhypnotized here, the shovel is still in the desert while the
        /// player is on the dune, then a general hint about Law.
        /// </summary>
        private void verb_help()
        {
	        if(ob[35].room == 1) // Law-Chaos battle area, the only "safe" place.
	        {
		        szActionDescription += "Hit Chaos with something.\n";
		        return;
	        }

	        if(ob[8].room == cp) // Clerk not hypnotized.
	        {
		        szActionDescription += "Try hypnotizing him.\n";
		        return;
	        }

	        // Object 1 is the shovel, which starts in room 2, the desert West of the dune.
	        if(cp == 1 && ob[1].room == 2)
	        {
		        szActionDescription += "Go west.\n";
		        return;
	        }
	
	        if(cp < 5 || ob[5].room==0)
	        {
		        szActionDescription += "Sorry, I can't.\n"; // Vial not yet found.
		        return;
	        }

	        szActionDescription += "If you find that you're in trouble, why not use the power of Law to your\n" +
					        "advantage? After all, Law is on your side!\n";
        }

        /// <summary>
        /// Only clears the wearing flag; the vial stays carried.
        /// </summary>
        private void verb_remove(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun!=NounType.VIAL || !wearingVial)
	        {
		        szActionDescription += "You're not wearing it.\n";
		        return;
	        }

	        szActionDescription += "Ok\n";
	        wearingVial = false;
        }

        /// <summary>
        /// No noun changes any state here; only the reply depends on it.
        /// </summary>
        private void verb_break(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun != NounType.VIAL)
	        {
		        szActionDescription += "There's no reason to go around breaking " + noun_str + "s.\n";
		        return;
	        }

	        szActionDescription += "Sorry, the vial of Chaos is indestructible.\n";
        }

        /// <summary>
        /// Does nothing once the game has ended. It writes one line per object room (41 lines),
        /// then the three exits the game can change, cp, the four flags and turnsRemaining.
        /// verb_load reads them back in exactly this order, so the two must change together.
        /// </summary>
        internal void verb_save()
        {
            Microsoft.Win32.SaveFileDialog dlg;
            Nullable<bool> fn;
            StreamWriter sw;
            int q;
            string szFilename;

            // Only save a game that is still going.
            if (textBox1.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }

            dlg = new Microsoft.Win32.SaveFileDialog();

            // Set filter for file extension and default file extension
            dlg.DefaultExt = ".sav";
            dlg.Filter = "Save files (.sav)|*.sav";

            fn = dlg.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true, meaning the user
            // confirmed, goes on to write.
            if (fn.HasValue && fn.Value == true)
            {
                szFilename = dlg.FileName;

                try
                {
                    sw = new StreamWriter(szFilename);
                }
                catch (Exception ex)
                {
                    szActionDescription += "Error creating file \"" + szFilename + "\":\n" + ex.Message + "\n";
                    return;
                }

                for (q = 0; q < ob.Length; q++)
                {
                    sw.WriteLine(ob[q].room);
                }

                // The only exits any verb changes: room 10 East (gate), room 1 Down and room 3 Up
                // (tunnel).
                sw.WriteLine(p[10].exit[2]);
                sw.WriteLine(p[1].exit[5]);
                sw.WriteLine(p[3].exit[4]);

                sw.WriteLine(cp);

                // WriteLine(bool) writes "True" or "False", which bool.Parse in verb_load accepts.
                sw.WriteLine(wearingVial);
                sw.WriteLine(usingThePowerOfLaw);
                sw.WriteLine(mixtureGlowing);
                sw.WriteLine(itsAboutToBlow);
                sw.WriteLine(turnsRemaining);

                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Loads a file. If the game had ended, it brings back the input box and the save menu
        /// item. The room text and the screen are refreshed either way, which also covers a
        /// cancelled dialog.
        /// </summary>
        internal void LoadGame()
        {
            if (verb_load() && textBox1.Visibility != System.Windows.Visibility.Visible)
            {
                textBox1.Visibility = System.Windows.Visibility.Visible;
                textBox1.Focus();

                if (owner != null)
                {
                    owner.EnableSaveGameMenuItem(true);
                }
            }
            show_room();
            this.InvalidateVisual();
        }

        /// <summary>
        /// Returns true only when every line parsed. If the file cannot be opened, nothing changes.
        /// If a line fails to parse, the values already read keep their new contents and the game
        /// is ended with adventure_over. The LOAD verb calls this directly, and do_command's
        /// show_room then shows the loaded room.
        /// </summary>
        bool verb_load()
        {
	        Microsoft.Win32.OpenFileDialog dlg;
            Nullable<bool> fn;
            int q;
            string szTemp, szFilename;

            dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension
            dlg.DefaultExt = ".sav";
            dlg.Filter = "Save files (.sav)|*.sav";

            // Display OpenFileDialog by calling ShowDialog method
            fn = dlg.ShowDialog();

            // Get the selected file name and pass it to player for reading.
            if (fn.HasValue && fn.Value == true)
            {
                szFilename = dlg.FileName;

                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(szFilename);
                }
                catch (Exception ex)
                {
                    szActionDescription += "Could not open \"" + szFilename + "\":\n" + ex.Message + "\n";
                    return false;
                }

                try
                {
                    for (q = 0; q < ob.Length; q++)
                    {
                        szTemp = sr.ReadLine();
                        // Reading past the end gives null, which int.Parse rejects. A short file
                        // therefore ends up in the catch below.
                        ob[q].room = int.Parse(szTemp);
                    }

                    szTemp = sr.ReadLine();
                    p[10].exit[2] = int.Parse(szTemp);
                    szTemp = sr.ReadLine();
                    p[1].exit[5] = int.Parse(szTemp);
                    szTemp = sr.ReadLine();
                    p[3].exit[4] = int.Parse(szTemp);

                    szTemp = sr.ReadLine();
                    cp = int.Parse(szTemp);

                    szTemp = sr.ReadLine();
                    wearingVial = bool.Parse(szTemp);
                    szTemp = sr.ReadLine();
                    usingThePowerOfLaw = bool.Parse(szTemp);
                    szTemp = sr.ReadLine();
                    mixtureGlowing = bool.Parse(szTemp);
                    szTemp = sr.ReadLine();
                    itsAboutToBlow = bool.Parse(szTemp);
                    szTemp = sr.ReadLine();
                    turnsRemaining = int.Parse(szTemp);

                    // The reader is closed only on the success path.
                    sr.Close();

                    return true;
                }
                catch (Exception ex)
                {
                    szActionDescription += "Error reading \"" + szFilename + "\":\n" + ex.Message + "\n";
                    adventure_over();
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// INSC and PORT both read the portal inscription, which is readable when the pyramid is
        /// here or carried.
        /// </summary>
        private void verb_read(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun!=NounType.INSC && noun != NounType.PORT)
	        {
		        szActionDescription += "There is nothing written on a " + noun_str + ".\n";
		        return;
	        }

	        if(ob[2].room != cp && ob[2].room != 23)
	        {
		        szActionDescription += "You don't see it here.\n";
		        return;
	        }
	        szActionDescription += "It translates into, \"Touch and go.\"\n";
        }

        /// <summary>
        /// Only hitting the mummy while wearing the vial does anything: the mummy is replaced by
        /// the bandages in this room. Once the mummy is gone, move_dir no longer blocks that room.
        /// </summary>
        private void verb_hit(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun == NounType.CHAO)
	        {
		        szActionDescription += "You can't hit Chaos directly. Try another approach.\n";
		        return;
	        }
	        else if(noun != NounType.MUMM || !wearingVial)
	        {
		        szActionDescription += "Nothing happens.\n";
		        return;
	        }
	
	        if(ob[36].room != cp) // Mummy aready hit.
        		szActionDescription += "You don't see it here.\n";
	        else
	        {
		        szActionDescription += "Baam! You made it fly apart!\n";
		        ob[36].room = 0; // Get rid of mummy.
		        ob[37].room = cp; // Add a pile of ace bandages.
	        }
        }

        /// <summary>
        /// The clerk is actually hypnotized through WAVE or SWING VIAL in verb_wave. This verb only
        /// answers.
        /// </summary>
        private void verb_hypnotize(NounType noun)
        {
	        if(noun == NounType.none)
	        {
		        verb_what();
		        return;
	        }

	        if(noun!=NounType.CLER)
		        szActionDescription += "You can't.\n";
	        else
		        szActionDescription += "Be more specific as to how.\n";
        }

        /// <summary>
        /// Hiding the text box stops further commands and removes the prompt drawn in DrawContents.
        /// verb_save checks the same visibility to refuse saving, and LoadGame makes the box
        /// visible again after a successful load.
        /// </summary>
        private void adventure_over()
        {
            textBox1.Visibility = System.Windows.Visibility.Hidden;

            if (owner != null)
            {
                owner.EnableSaveGameMenuItem(false);
            }

            szActionDescription += "\n\nThe adventure has ended.\n\n";
        }
    }
}
