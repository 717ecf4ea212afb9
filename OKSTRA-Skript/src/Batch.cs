/*
 * Runs OKSTRA-Skript as a console program. Main prepares console state and a console listener,
 * performBatch turns the command line into a list of Operation objects, checks each one through
 * its executor and then executes them in order, and Main finally disposes cached versions and
 * listeners. Each operation-starting option creates a new Operation that the following options
 * modify, so option order on the command line matters. BatchProtokollant instances register with
 * Umgebung as message listeners, forward to the listener that registration returned, and latch
 * flags when known error phrases pass through; the run loop reads those flags to decide whether an
 * operation failed. BatchFortschritt draws a spinner, percentage and bar on the console's bottom
 * row and shares the static cursorPosition and windowSize with MeldeKonsole, which scrolls the
 * console so messages do not run into that row.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using Oklabi_NET;
using OKSTRAWerkzeug;
using Melder = OKSTRAWerkzeug.OKSTRAWerkzeug.Melder;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;

namespace OKSTRAWerkzeug {
    /// <summary>
    /// Schnittstelle zu O_SKripte.
    /// </summary>
    static class Batch {
        private const string FP = "Honi soit qui mal y pense";

        /// <summary>
        /// Win32 console helpers: each query fetches the relevant standard handle with GetStdHandle
        /// and asks kernel32 directly, so the attached console's buffer can be read when the
        /// managed Console properties are not used.
        /// </summary>
        internal static class ConsoleEx
        {
            // returns CursorLeft as with console, returnLeftIfNone if not available
            internal static int GetConsoleCursorLeft(int returnLeftIfNone = 0)
            {
                // With stdout on a character device the managed property answers; otherwise the
                // column comes from the screen buffer info of the stdout handle, and the fallback
                // argument is returned if that call fails.
                if (!IsOutputRedirected)
                    return Console.CursorLeft;

                ConsoleScreenBufferInfo csbi;
                if (GetConsoleScreenBufferInfo(GetStdHandle(StdHandle.StdOut), out csbi))
                    return csbi.dwCursorPosition.X;

                return returnLeftIfNone;
            }

            // returns true on success
            internal static bool GetConsoleWindowHeight(out int windowHeight)
            {
                // Height-only wrapper; the width result is discarded, and the return value and the
                // zeroing on failure come from GetConsoleWindowSize.
                int windowWidth;
                return GetConsoleWindowSize(out windowHeight, out windowWidth);
            }

            // returns true on sucess
            internal static bool GetConsoleWindowSize(out int windowHeight, out int windowWidth)
            {
                // Both outputs are zeroed first, so a caller that ignores a false return sees 0 by
                // 0 rather than stale values.
                windowHeight = 0;
                windowWidth = 0;

                // With a real console the visible window size is reported, in character cells.
                if (!IsOutputRedirected)
                {
                    windowHeight = Console.WindowHeight;
                    windowWidth = Console.WindowWidth;
                    return true;
                }

                ConsoleScreenBufferInfo csbi;
                if (GetConsoleScreenBufferInfo(GetStdHandle(StdHandle.StdOut), out csbi))
                {
                    // In the redirected case the values are dwSize, the whole screen buffer rather
                    // than the visible window; a buffer of 120 columns by 3000 rows yields height
                    // 3000 and width 120, which can be much taller than what is on screen.
                    windowHeight = csbi.dwSize.Y;
                    windowWidth = csbi.dwSize.X;
                    return true;
                }
                return false;
            }

            // returns true on sucess
            internal static bool GetConsoleWindowWidth(out int windowWidth)
            {
                int windowHeight;
                return GetConsoleWindowSize(out windowHeight, out windowWidth);
            }

            internal static bool IsErrorRedirected
            {
                // Any file type other than Char counts as redirected: a disk file, a pipe, or
                // Unknown, which GetFileType also returns for a handle it cannot classify.
                // Standard input and output use the same test below.
                get { return (FileType.Char != GetFileType(GetStdHandle(StdHandle.StdErr))); }
            }

            internal static bool IsInputRedirected
            {
                get { return (FileType.Char != GetFileType(GetStdHandle(StdHandle.StdIn))); }
            }

            internal static bool IsOutputRedirected
            {
                // GetConsoleCursorLeft, GetConsoleWindowSize, Main and BatchFortschritt all switch
                // on this property, falling back or skipping console drawing when it is true.
                get { return (FileType.Char != GetFileType(GetStdHandle(StdHandle.StdOut))); }
            }

            // Console.Write(value) and extract length of trailing string
            // trailing is reallength without trailing \r\n
            internal static void Write(string value, out int valueLength)
            {
                // Splitting on both '\r' and '\n' makes the last element the text after the final
                // line break: "ab\r\ncd" splits into "ab", "", "cd" and reports 2, a value ending
                // in a newline reports 0, and one without breaks reports its full length.
                string[] values = value.Split('\r', '\n');
                valueLength = values[values.Length - 1].Length;
                Console.Write(value);
            }
            
            /// <summary>
            /// Sets the visible window to x columns by y rows and the buffer to x by y*yMulti rows.
            /// Order matters because Win32 rejects a window larger than its buffer: the buffer is
            /// first grown to at least the larger of the requested size and the maximum window
            /// size, then the window is placed, and only then is the buffer cut to its final size.
            /// Example: x=120, y=40, yMulti=10 gives a 120 by 40 window over a 120 by 400 buffer.
            /// </summary>
            internal static void SetWindowExt(int x, int y, int yMulti)
            {
                // SMALL_RECT coordinates are inclusive, so a window of x columns spans Left 0 to
                // Right x-1, and rows likewise.
                SmallRect info = new SmallRect();
                info.Top = 0;
                info.Left = 0;
                info.Right = (short)(x - 1);
                info.Bottom = (short)(y - 1);

                // this will fail if either parameter is less than the minimum (always at least 1)
                // or greater than the maximum size of the console screen buffer
                CoOrd coord = new CoOrd();
                ConsoleScreenBufferInfo defaultBuffer;
                // The current buffer info supplies dwMaximumWindowSize, the largest window the
                // console allows for its current font and screen.
                GetConsoleScreenBufferInfo(GetStdHandle(StdHandle.StdOut), out defaultBuffer);

                // adjust console buffer size x
                coord.X = Math.Max((short)x, defaultBuffer.dwMaximumWindowSize.X);
                coord.Y = Math.Max((short)y, defaultBuffer.dwMaximumWindowSize.Y);
                SetConsoleScreenBufferSize(GetStdHandle(StdHandle.StdOut), coord);

                // size buffer to set window size, note right and bottom should never be negative since screenBufferSize is guaranteed to be > 0
                SetConsoleWindowInfo(GetStdHandle(StdHandle.StdOut), 1, info);

                // reset screen buffer to size allow y lines of output 
                coord.X = (short)x;
                // The final buffer height is a whole multiple of the window height, giving yMulti
                // screens of scroll-back; the product is cast to short like the other coordinates.
                coord.Y = (short)(y * yMulti);
                SetConsoleScreenBufferSize(GetStdHandle(StdHandle.StdOut), coord);
            }

            #region Aufrufe von Modulfunktionen
            /// <summary>
            /// kernel32 bindings; the struct arguments use sequential layout, so their field order
            /// has to match the native COORD, SMALL_RECT and CONSOLE_SCREEN_BUFFER_INFO
            /// definitions.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true)]
            static extern bool GetConsoleScreenBufferInfo(IntPtr hConsoleOutput, out ConsoleScreenBufferInfo lpConsoleScreenBufferInfo);
            [DllImport("Kernel32.dll", SetLastError = true)]
            static extern FileType GetFileType(IntPtr hFile);
            [DllImport("kernel32.dll", SetLastError = true)]
            static extern IntPtr GetStdHandle(StdHandle nStdHandle);
            [DllImport("Kernel32.dll", SetLastError = true)]
            static extern bool SetConsoleScreenBufferSize(IntPtr hConsoleOutput, CoOrd lpCoOrd);
            [DllImport("kernel32.dll", SetLastError = true)]
            static extern bool SetConsoleWindowInfo(IntPtr hConsoleOutput, int flag, SmallRect lpSmallRect);
            #endregion

            /// <summary>
            /// The enum values are kernel32's numeric codes: file types 0 to 3 as GetFileType
            /// returns them, and -10, -11, -12 as the selectors for standard input, output and
            /// error.
            /// </summary>
            private enum FileType { Unknown, Disk, Char, Pipe }
            private enum StdHandle { StdIn = -10, StdOut = -11, StdErr = -12 }
            [StructLayout(LayoutKind.Sequential)]
            private struct CoOrd
            {
                public short X;
                public short Y;
            }
            /// <summary>
            /// Field order and types mirror the native structure, including the short attribute
            /// word between cursor position and window rectangle; reordering fields would shift
            /// every later member when kernel32 fills the struct.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct ConsoleScreenBufferInfo
            {
                public CoOrd dwSize;
                public CoOrd dwCursorPosition;
                public short wAttributes;
                public SmallRect srWindow;
                public CoOrd dwMaximumWindowSize;
            }
            [StructLayout(LayoutKind.Sequential)]
            private struct SmallRect
            {
                public short Left;
                public short Top;
                public short Right;
                public short Bottom;
            }
        }


        /// <summary>
        /// Message listener with two uses. Built with a Melder it only hands text to that delegate,
        /// which is how Main sets up console output. Built with a file name and protocol type it
        /// writes to the file when one is given, registers itself with Umgebung for that type,
        /// keeps the Protokollant returned by that registration as kanal2 and forwards every
        /// message to it, and for Protokoll-type instances scans messages for fixed error phrases.
        /// </summary>
        public class BatchProtokollant : Protokollant
        {
            /// <summary>
            /// File sink; null when no file name was given and in the delegate-only form.
            /// </summary>
            private DateiAusgabe ausgabe = null;
            /// <summary>
            /// Delegate sink; when set it takes precedence over the file.
            /// </summary>
            private Melder kanal = null;
            /// <summary>
            /// Listener returned by Umgebung.Registriere; receives each message after this instance
            /// and is registered again in Vernichte.
            /// </summary>
            private Protokollant kanal2 = null;
            /// <summary>
            /// Type this instance registered under; phrase scanning and progress text only run for
            /// Protokoll.
            /// </summary>
            private eProtokollTyp protokollTyp = eProtokollTyp.Log;
            /// <summary>
            /// Progress bar that receives each message text when this instance is of type
            /// Protokoll; may be null.
            /// </summary>
            private BatchFortschritt progress;
            /// <summary>
            /// Latched error flags, set in Melde and cleared by reading the matching property.
            /// </summary>
            private bool schemaFehlerGemeldet = false;
            private bool profilFehlerGemeldet = false;
            private bool ladeFehlerGemeldet = false;

            /// <summary>
            /// The delegate-only form does not register itself with Umgebung; Main does that
            /// separately right after construction.
            /// </summary>
            public BatchProtokollant(Melder melder)
            {
                kanal = melder;
            }

            public BatchProtokollant(string file, eProtokollTyp pTyp, BatchFortschritt progr)
            {
                // A null file name gives a listener without its own output, used per operation
                // only to forward messages, watch for error phrases and update the progress text.
                if (file != null)
                {
                    ausgabe  = DateiAusgabe.Erzeuge(file);
                    ausgabe.Oeffne();
                }
                // Registration happens in the constructor, so the instance receives messages of
                // type pTyp from the moment it exists and has to be disposed with Vernichte to
                // undo that.
                kanal2 = Umgebung.Registriere(this, pTyp);
                protokollTyp = pTyp;
                progress = progr;
            }

            /// <summary>
            /// The file's encoding is reported when writing to a file; otherwise Cp1252 is assumed.
            /// </summary>
            public override eKodierung GibKodierung()
            {
                if (ausgabe != null)
                    return ausgabe.GibKodierung();
                return eKodierung.Cp1252;
            }

            public override void Vernichte()
            {
                // Hands the registration slot for this type back to kanal2, or clears it with null
                // when there is none (for instance after EntferneKanal2); only then are the file
                // and the base object disposed.
                if (kanal2 != null) Umgebung.Registriere(kanal2, protokollTyp);
                else Umgebung.Registriere(null, protokollTyp);
                if (ausgabe != null) {
                    ausgabe.Schliesse();
                    ausgabe.Vernichte();
                }
                base.Vernichte();
            }

            /// <summary>
            /// Stops forwarding to kanal2 and makes Vernichte register null instead of restoring
            /// it; the batch run calls this on the global log just before execution starts.
            /// </summary>
            public void EntferneKanal2()
            {
                kanal2 = null;
            }

            public override void Melde(int nr, string text, eMeldTyp typ)
            {
                // Non-Info messages are prefixed with the type name and a space, so a Warnung
                // "Datei fehlt" is written as "Warnung Datei fehlt"; Info text goes out unchanged.
                // Only the local sink sees the prefix: kanal2 always gets the original number,
                // text and type.
                if (typ != eMeldTyp.Info)
                {
                    string ms = typ.ToString() + " " + text;
                    // The delegate wins over the file, so each message reaches at most one local
                    // sink; the file is flushed after every line.
                    if (kanal != null)
                    {
                        kanal(ms);
                    }
                    else if (ausgabe != null)
                    {
                        ausgabe.SchreibeZeile(ms);
                        ausgabe.Leere();
                    }
                    if (kanal2 != null) kanal2.Melde(nr, text, typ);
                } else
                {
                    if (kanal != null)
                        kanal(text);
                    else if (ausgabe != null)
                    {
                        ausgabe.SchreibeZeile(text);
                        ausgabe.Leere();
                    }
                    if (kanal2 != null) kanal2.Melde(nr, text, typ);
                }
                // Phrase matching is by substring on the raw text and only turns flags from false
                // to true; repeated phrases have no further effect until the property is read.
                if (protokollTyp == eProtokollTyp.Protokoll)
                {
                    if (!schemaFehlerGemeldet && text.Contains("Es gab Fehler bei der Validierung")) {
                        schemaFehlerGemeldet = true;
                    }

                    // Either of the two profile phrases sets the same flag.
                    if (!profilFehlerGemeldet && (text.Contains("Es gab Fehler beim Lesen des Profils") || text.Contains("Es gab Fehler bei der Prüfung gegen das Profil"))) {
                        profilFehlerGemeldet = true;
                    }

                    if (!ladeFehlerGemeldet && text.Contains("Es gab Fehler beim Laden der Daten")) {
                        ladeFehlerGemeldet = true;
                    }

                    // Last: without a console window (output redirected) the bar cannot be drawn.
                    if (progress != null) progress.Infotext(text);
                }
            }

            /// <summary>
            /// Read-and-clear: the getter returns the flag and resets it, so a second read returns
            /// false until another matching message arrives. The run loop reads each flag exactly
            /// once per operation.
            /// </summary>
            public bool SchemaFehlerGemeldet
            {
                get
                {
                    bool b = schemaFehlerGemeldet;
                    schemaFehlerGemeldet = false;
                    return b;
                }
            }

            public bool ProfilFehlerGemeldet
            {
                get
                {
                    bool b = profilFehlerGemeldet;
                    profilFehlerGemeldet = false;
                    return b;
                }
            }

            public bool LadeFehlerGemeldet
            {
                get
                {
                    bool b = ladeFehlerGemeldet;
                    ladeFehlerGemeldet = false;
                    return b;
                }
            }
        }

        /// <summary>
        /// Console progress display on the bottom row of the window: a four-frame spinner, the raw
        /// percent, a bar cut from strBar and the latest info text. Each update is first forwarded
        /// to the Fortschrittswaechter returned by registration in the constructor. Drawing saves
        /// the cursor, writes the bar on the last row and puts the cursor back, so output from
        /// MeldeKonsole continues where it was. Nothing is drawn while output is redirected.
        /// </summary>
        public class BatchFortschritt : Fortschrittswaechter
        {
            /// <summary>
            /// Spinner frames, cycled through by m_c.
            /// </summary>
            private string[] pChars;
            /// <summary>
            /// Window width the bar layout was computed for; -1 forces the first computation.
            /// </summary>
            private int  width= -1;
            /// <summary>
            /// m_p is the percent currently shown, m_p_old the one last drawn; a difference between
            /// them triggers a redraw.
            /// </summary>
            private int  m_p  =  0;
            private int  m_p_old = 0;
            /// <summary>
            /// Length of the last built text, used for backspacing and for blanking leftovers when
            /// the next text is shorter.
            /// </summary>
            private int  m_b  =  0;
            /// <summary>
            /// Info text shown after the bar, already shortened by Infotext.
            /// </summary>
            private string strInfo = "";
            /// <summary>
            /// Spinner index; it starts at 2 and is reset to 2 for each new percentage phase.
            /// </summary>
            private int  m_c  =  2;
            /// <summary>
            /// Sliding source for the bar: nBarSize '=' followed by nBarSize spaces, so any
            /// nBarSize-long slice shows a filled part followed by blanks.
            /// </summary>
            private string strBar = "";
            private int  nChars = 0;
            /// <summary>
            /// These defaults stay in force when output is redirected, because adaptWindow then
            /// returns before computing sizes.
            /// </summary>
            private int  nBarSize = 50;
            private int  nBarText = 80;
            /// <summary>
            /// Percent represented by one bar cell, 100 / nBarSize.
            /// </summary>
            private double fact = 1;
            /// <summary>
            /// Info text at the last draw; compared with strInfo to detect a change.
            /// </summary>
            private string strMsg = "";
            /// <summary>
            /// Blank line of window width, used to clear the bar at the end of a phase.
            /// </summary>
            private string strEmpty = "";
            /// <summary>
            /// Fortschrittswaechter returned by Umgebung.Registriere; gets every update and is
            /// registered again in Vernichte.
            /// </summary>
            private Fortschrittswaechter kanal2 = null;
            /// <summary>
            /// Forces the next Melde to draw even if neither percent nor info text changed.
            /// </summary>
            private bool m_b_refresh = false;

            /// <summary>
            /// Registration and a forced layout computation happen at construction, so the bar
            /// matches the window before the first update.
            /// </summary>
            public BatchFortschritt()
            {
                pChars = new string[] {
                    "|",
                    "/",
                    "-",
                    "\\"
                };
                nChars = pChars.Length;
                kanal2 = Umgebung.Registriere(this);
                adaptWindow(true);
            }

            /// <summary>
            /// Saves the current cursor into the shared static cursorPosition on every call, then
            /// recomputes the layout only when forced or when the width changed. Example width 120:
            /// nBarSize = (int)(0.5 + 48) = 48, nBarText = 60, strBar has 96 characters and fact is
            /// about 2.083. The shared windowSize (height, width) is refreshed too, preferring
            /// GetConsoleWindowSize and falling back to the Console properties.
            /// </summary>
            private void adaptWindow(bool force)
            {
                if (ConsoleEx.IsOutputRedirected) return;
                cursorPosition = new Tuple<int, int>(Console.CursorLeft, Console.CursorTop);
                if (force || width != Console.WindowWidth)
                {
                    width = Console.WindowWidth;
                    Batch.windowSize = ConsoleEx.GetConsoleWindowSize(out int h, out int w) ? new Tuple<int, int>(h, w) : new Tuple<int, int>(Console.WindowHeight, Console.WindowWidth);
                    nBarSize = (int)(0.5 + width * 0.4);
                    nBarText = (int)(0.5 + width * 0.5);
                    strBar = "".PadLeft(nBarSize, '=') + "".PadRight(nBarSize, ' ');
                    strEmpty = "".PadLeft(width, ' ');
                    fact = 100.0 / nBarSize;
                }
            }

            public override void Melde(int npercent, eFortTyp mode)
            {
                // Forwarding comes first, so the chained watcher gets updates even when nothing is
                // drawn here.
                if (kanal2 != null) kanal2.Melde(npercent, mode);
                if (ConsoleEx.IsOutputRedirected) return;
                adaptWindow(false);
                string strText = "";
                // The frame is prefixed with one backspace per character of the previously built
                // text.
                string strBS = m_b > 0 ? "".PadLeft(m_b, '\b') : "";
                switch(mode)
                {
                    // A new percentage phase resets the spinner and sets m_p_old one below m_p, so
                    // the redraw test sees a change and the first value of the phase is drawn.
                    case eFortTyp.Neue_Phase_Prozent:
                        m_p = npercent;
                        m_c = 2;
                        m_p_old = m_p-1;
                        break;
                    case eFortTyp.Neue_Phase_Einheit:
                        // Unit phases wrap values above 100: 250 is shown as 50, while 100 itself
                        // stays 100; negative values pass through unchanged.
                        m_p = (npercent > 100) ? npercent % 100 : npercent;
                        break;
                    // Phase end and any unrecognised mode reset the percent and replace the line
                    // with blanks of window width.
                    case eFortTyp.Ende_Phase:
                    default:
                        m_p = 0;
                        strText = strEmpty;
                        break;
                }
                // The number shown is the raw npercent, while the bar uses m_p. The slice start
                // counts the empty cells: with nBarSize 48 and fact 2.083, m_p 25 gives (int)(0.5
                // + 75 / 2.083) = 36, so the slice holds 12 '=' and 36 blanks. Since m_p is taken
                // modulo 100, both 0 and 100 start the slice at 48 and show no '='. The spinner
                // index advances with every frame built here.
                if (mode != eFortTyp.Ende_Phase) strText = npercent.ToString().PadLeft(4, ' ') + "% " + pChars[m_c++] + " |" + strBar.Substring((int)(0.5 + (100 - (m_p % 100)) / fact), nBarSize) + "| " + strInfo;
                int n = strText.Length;
                // Text wider than the current window is cut to the window width.
                if (n > Console.WindowWidth)
                {
                    n = Console.WindowWidth;
                    strText = strText.Substring(0, n);
                }
                // When the new text is shorter than the previous one, spaces overwrite the
                // leftover tail and the same number of backspaces move back: previous 70, new 60
                // gives 10 spaces and 10 backspaces.
                string strDiff = n < m_b ? "".PadRight(m_b - n, ' ') + "".PadLeft(m_b - n, '\b') : "";
                string strAll = strBS + strText + strDiff;
                // The whole string is encoded in the system default code page and those bytes are
                // decoded as UTF-8, the same conversion MeldeKonsole applies before writing.
                Byte[] textAsBytes = Encoding.Default.GetBytes(strAll);
                strAll = Encoding.UTF8.GetString(textAsBytes);
                // Drawing happens only on a forced refresh, a changed percent or a changed info
                // text; otherwise the frame is built but not written, while m_b and the spinner
                // index are still updated below.
                if (m_b_refresh || m_p != m_p_old || !strMsg.Equals(strInfo))
                {
                    m_b_refresh = false;
                    m_p_old = m_p;
                    strMsg = strInfo;
                    // If the saved cursor is already on the bottom row, a full-width blank line
                    // scrolls the console up one row and the saved row moves up by one, so the bar
                    // does not overwrite the row the cursor is on.
                    if (cursorPosition.Item2 >= windowSize.Item1 - 1)
                    {   // cursor in last line of console window, scroll up one line
                        Console.WriteLine("".PadLeft(windowSize.Item2, ' '));
                        cursorPosition = new Tuple<int, int>(cursorPosition.Item1, cursorPosition.Item2 - 1);
                    }
                    // The bar always goes to column 0 of the last window row, and the cursor is
                    // put back afterwards so normal output continues at the saved position.
                    Console.SetCursorPosition(0, windowSize.Item1 - 1);
                    Console.Write(strAll);
                    Console.SetCursorPosition(cursorPosition.Item1, cursorPosition.Item2);
                }
                // The modulo keeps the spinner index in 0..3: after index 3 is used m_c becomes 4
                // and wraps to 0.
                m_b = strText.Length;
                m_c %= nChars;
            }

            public void Infotext(string str)
            {
                string s = str.Replace("\n", " ").Replace("\t", " ").Trim();
                // Newlines and tabs become spaces and the ends are trimmed; text of nBarText
                // characters or more is cut to its head and tail around "...". With nBarText 60
                // that is 27 characters, "...", and the last 30, 60 in all; with the default 80 it
                // is 37 + 3 + 40.
                if (s.Length < nBarText)
                    strInfo = s;
                else
                    strInfo = s.Substring(0, nBarText/2-3) + "..." + s.Substring(s.Length - nBarText/2);
                // A new info text is drawn at once, even if the percent has not changed.
                Refresh();
            }

            /// <summary>
            /// Forces a redraw of the current percent through the unit mode, which also forwards
            /// that value to the chained watcher again; MeldeKonsole calls this after scrolling and
            /// Infotext after each new text.
            /// </summary>
            public void Refresh()
            {
                m_b_refresh = true;
                Melde(m_p, eFortTyp.Neue_Phase_Einheit);
            }

            /// <summary>
            /// Backspaces over the last text length, then registers the chained watcher again so it
            /// takes this instance's place.
            /// </summary>
            public override void Vernichte()
            {
                if (m_b > 0)
                {
                    string strBS = "".PadLeft(m_b, '\b');
                    Console.Write(strBS);
                }
                Umgebung.Registriere(kanal2);
            }
        }

        /// <summary>
        /// The single progress bar of a run, created only after every operation passed its check.
        /// </summary>
        private static BatchFortschritt progress = null;
        /// <summary>
        /// Cursor column (Item1) and row (Item2) saved before drawing; shared by Main,
        /// BatchFortschritt and MeldeKonsole.
        /// </summary>
        private static Tuple<int, int> cursorPosition = new Tuple<int, int>(0, 0);
        /// <summary>
        /// Window height (Item1) and width (Item2); a width of 0, as when output is redirected,
        /// turns off MeldeKonsole's row calculation and scrolling.
        /// </summary>
        private static Tuple<int, int> windowSize = new Tuple<int, int>(0, 0);
        /// <summary>
        /// Created only once the command line parsed without error.
        /// </summary>
        private static OKSTRAWerkzeug tool = null;
        /// <summary>
        /// File log named by a -protokoll option given before any operation; null when there was
        /// none.
        /// </summary>
        private static BatchProtokollant batchProt = null;
        /// <summary>
        /// Console listener handing messages to MeldeKonsole; registered first in Main and disposed
        /// last.
        /// </summary>
        private static Protokollant protokoll = null;
        /// <summary>
        /// Operations in command-line order, which is also their execution order.
        /// </summary>
        private static List<Operation> operList = new List<Operation>();
        /// <summary>
        /// Name of the global log file; the first one given wins.
        /// </summary>
        private static string logfile = null;
        /// <summary>
        /// Version lookup built on first use by FindeVersion and disposed entry by entry at the end
        /// of Main.
        /// </summary>
        private static Hashtable mapVersion = null;
        /// <summary>
        /// Prefix of the message shown when UnhandledExceptionCatcher handles an exception.
        /// </summary>
        private static string internal_error = "Es ist ein interner Fehler aufgetreten, so " +
                "dass die Anwendung beendet werden muss.\n";

        // Haupteinstiegspunkt der Anwendung.
        [STAThread]
        static void Main(string[] args) {
            // Exceptions reported through Application.ThreadException go to
            // UnhandledExceptionCatcher, which on its first call swaps itself for
            // RundownExceptionCatcher.
            Application.ThreadException += new ThreadExceptionEventHandler
                (UnhandledExceptionCatcher); 
            string sEmpty = "";
            // Console geometry is read only when stdout is a console; an
            // ArgumentOutOfRangeException keeps the defaults and leaves a note that the window
            // size cannot be adjusted, and redirected output leaves a different note. Either note
            // is appended to the start banner.
            if (!ConsoleEx.IsOutputRedirected) {
                try
                {
                    cursorPosition = new Tuple<int, int>(Console.CursorLeft, Console.CursorTop);
                    windowSize = ConsoleEx.GetConsoleWindowSize(out int h, out int w) ? new Tuple<int, int>(h, w) : new Tuple<int, int>(Console.WindowHeight, Console.WindowWidth);
                    Console.OutputEncoding = System.Text.Encoding.UTF8;
                }
                catch(ArgumentOutOfRangeException ex)
                {
                    String tmp = ex.Message;
                    sEmpty = "Die Fenstergröße kann nicht angepasst werden.";
                }
            }
            else
                sEmpty = "Die Ausgabe wird umgelenkt. Die Fenstergröße wird nicht verändert.";

            // The console listener is registered before anything is reported, so messages sent
            // through Melde while the arguments are parsed have a receiver.
            protokoll = new BatchProtokollant(MeldeKonsole);
            Umgebung.Registriere(protokoll);

            // The banner carries the program date and comment settings, with any console note on a
            // second line.
            sEmpty = "OKSTRA-Skript (Version vom " + 
                Umgebung.GibEinstellung<String>(eEinstellung.OKSTRA_Programm_Datum) + 
                ", " +                
                Umgebung.GibEinstellung<String>(eEinstellung.OKSTRA_Programm_Kommentar) + ")" + 
                     (sEmpty.Length > 0 ? "\n" : "") + sEmpty;
            if (sEmpty.Length > 0) MeldeKonsole(sEmpty);

            // Parsing, checking and execution all happen here, with early returns on errors; the
            // cleanup below follows once it returns.
            performBatch(args);

            sEmpty = "";
            // Each cached Version is disposed separately; a failure is collected as text and the
            // loop continues, so one bad entry does not stop the remaining disposals. The map
            // holds the enumerated object under one key and the result of Kopiere under the other.
            if (mapVersion != null) {
                IDictionaryEnumerator myEnumerator = mapVersion.GetEnumerator();
                while (myEnumerator.MoveNext()) {
                    try {
                        Oklabi_NET.Version vsn = myEnumerator.Value as Oklabi_NET.Version;
                        vsn.Vernichte();
                    } catch (Exception ex) {
                        sEmpty = sEmpty + (sEmpty.Length > 0 ? "\n" : "") + Ausnahme.GibAusnahmeText(ex);
                    }
                }
                mapVersion.Clear();
            }
            // Collected disposal errors go both to the registered log and directly to the console.
            if (sEmpty.Length > 0) {
                Melde(sEmpty, eMeldTyp.Fehler);
                MeldeKonsole(sEmpty);
            }
            // The listener slot is cleared before the listeners are disposed; each field is set to
            // null in a finally block even if its Vernichte throws.
            Umgebung.Registriere((Protokollant)null);
            // A global log only exists when -protokoll came before the operations, so the hint to
            // read it only appears then.
            if (batchProt != null) {
                MeldeKonsole("Bitte untersuchen Sie auch das Protokoll.");
                try {
                    batchProt.Vernichte();
                } finally {
                    batchProt = null;
                }
            }
            if (protokoll != null) {
                try {
                    protokoll.Vernichte();
                } finally {
                    protokoll = null;
                }
            }
        }

        /// <summary>
        /// Three stages: parse the arguments into operList, check every operation through its
        /// executor, then execute them in order under one progress bar. Any parse error or failed
        /// check stops before execution; during execution the first failed or throwing operation
        /// stops the rest.
        /// </summary>
        private static void performBatch(string[] args)
        {
            {
                // A null array counts as no arguments.
                int n = (args != null) ? args.Length : 0;

                // b turns false on any invalid value or unknown option, but parsing continues so
                // every problem is reported; short_option is set when an option needing a value is
                // the last argument, and the loop then stops at once.
                bool b = true;
                bool short_option = false;

                // j is the index of the next unread argument; after a short_option break it equals
                // n and names the missing position: for "-import -datei" the message names
                // position 2.
                int j = 0;

                // The current operation; options that need one and come before the first
                // operation-starting option see null and are rejected, while -protokoll then sets
                // the global log.
                Operation oper = null;
                if (n > 0) {
                    while (j < n) {
                        string op = args[j++];
                        // Arguments not starting with '-' are passed over without a message,
                        // because option values are consumed explicitly by their option.
                        if (op.StartsWith("-")) {
                            // Options are matched case-insensitively as prefixes of full names,
                            // tried in the order of this chain, so the first match wins: "-p" is
                            // protokoll, "-d" datei, "-u" unkomprimiert, "-e" export, "-i" import
                            // and "-k" korrektur. Later options need longer prefixes such as
                            // "-pa", "-db", "-us", "-expr", "-kod", "-te" or "-in". A bare "-"
                            // matches protokoll, since every name starts with the empty string.
                            string opt = op.Substring(1).ToLower();
                            if ("protokoll".StartsWith(opt)) {
                                // Options that take a value first check that one remains; if not,
                                // parsing ends with short_option set.
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string pro = args[j++];
                                // After an operation has been started the name is that operation's
                                // own log; a repeated name replaces the earlier one with a warning
                                // naming the replaced file.
                                if (oper != null) {
                                    if (oper.Protokoll == null) oper.Protokoll = pro;
                                    else {
                                        Melde("Protokollname mehrfach angegeben, ignoriere " + 
                                            oper.Protokoll, eMeldTyp.Warnung);
                                        oper.Protokoll = pro;
                                    }
                                } else {
                                    // Before any operation the name sets the global log: the first
                                    // one creates a file listener of type Log without a progress
                                    // bar, which registers itself at once so later messages reach
                                    // the file; further names are ignored with a warning.
                                    if (logfile == null) {
                                        logfile = pro;
                                        batchProt = new BatchProtokollant(logfile, 
                                            eProtokollTyp.Log, null);
                                        Melde("Protokoll: " + pro, eMeldTyp.Info);
                                    } else {
                                        Melde("Protokollname mehrfach angegeben, ignoriere " + 
                                            pro, eMeldTyp.Warnung);
                                    }
                                }
                            } else if ("import".StartsWith(opt)) {
                                // Import, export, check, korrektur, migriere and transformiere
                                // each start a new Operation, append it to operList and make it
                                // current; the following options up to the next such option
                                // configure it.
                                oper = new Operation();
                                operList.Add(oper);
                                oper.Aktion = Operationsart.Import;
                            } else if ("export".StartsWith(opt)) {
                                oper = new Operation();
                                operList.Add(oper);
                                oper.Aktion = Operationsart.Export;
                            } else if ("check".StartsWith(opt)) {
                                oper = new Operation();
                                operList.Add(oper);
                                oper.Aktion = Operationsart.Check;
                            } else if ("korrektur".StartsWith(opt)) {
                                oper = new Operation();
                                operList.Add(oper);
                                oper.Aktion = Operationsart.Korrektur;
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string korrektur = args[j++];
                                // The value is matched case-insensitively as a prefix of "m_2_km"
                                // or "km_2_m" and stored as "m" or "km": "m" and "m_2" give "m",
                                // "k" and "km" give "km". An empty value is a prefix of both and
                                // gives "m" because that test comes first.
                                if ("m_2_km".StartsWith(korrektur.ToLower()) || "km_2_m".StartsWith(korrektur.ToLower())) {
                                    string korr = "m_2_km".StartsWith(korrektur.ToLower()) ? "m" : "km";
                                    oper.Korrektur = korr;
                                } else {
                                    Melde("Ungültiger Parameter für Korrektur angegeben " + korrektur, eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("migriere".StartsWith(opt)) {
                                oper = new Operation();
                                operList.Add(oper);
                                oper.Aktion = Operationsart.Migration;
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string stVsn = args[j++];
                                try {
                                    // An unknown version comes back as null and is still stored;
                                    // exceptions from building the version map are reported the
                                    // same way. Both cases clear b.
                                    Oklabi_NET.Version vsn = GibVersion(stVsn);
                                    if (vsn == null) {
                                        Melde("Ungültige Ziel-Version für Migration angegeben: " + stVsn, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                    oper.ZielVersion = vsn;
                                } catch (Exception ex) {
                                    string tt = Ausnahme.GibAusnahmeText(ex);
                                    Melde("Ungültige Ziel-Version für Migration angegeben: " + stVsn, eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("transformiere".StartsWith(opt)) {
                                oper = new Operation();
                                operList.Add(oper);
                                oper.Aktion = Operationsart.Transformation;
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                // The value is a coordinate reference system for a file operation:
                                // an unset data kind becomes Datei, a repeated system is warned
                                // about, and any other data kind is switched to Datei with a
                                // warning. GibSrs throws for unknown names, which becomes an
                                // error.
                                string stSrs = args[j++];
                                if (oper != null) {
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datei;
                                    else if (oper.Daten == Datenart.Datei) {
                                        if (oper.Srs != eKoordRefSys.Unbekannt) Melde(
                                            "Koordinatenreferenzsystem mehrfach angegeben, ignoriere "
                                            + oper.Srs.ToString(), eMeldTyp.Warnung);
                                    } else {
                                        Melde("Koordinatenreferenzsystem " + stSrs + 
                                            " angegeben, ignoriere für " + oper.Daten.ToString(), eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datei;
                                    }
                                    try {
                                        oper.Srs = GibSrs(stSrs);
                                    } catch (Exception ex) {
                                        string tt = Ausnahme.GibAusnahmeText(ex);
                                        Melde("Ungültiges Koordinatenreferenzsystem angegeben: " + stSrs, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                } else {
                                    Melde("Koordinatenreferenzsystem angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("datei".StartsWith(opt)) {
                                // Sets the file name and marks the operation as file-based; a
                                // second name replaces the first with a warning, and an operation
                                // already marked otherwise is switched to Datei with a warning.
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string datei = args[j++];
                                if (oper != null) {
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datei;
                                    else if (oper.Daten == Datenart.Datei) Melde("Dateiname mehrfach angegeben, ignoriere " + 
                                        oper.Datei, eMeldTyp.Warnung);
                                    else {
                                        Melde("Datenart mehrfach angegeben, ignoriere " + 
                                            oper.Daten.ToString() + " für Datei " + datei, eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datei;
                                    }
                                    oper.Datei = datei;
                                } else {
                                    Melde("Dateiname angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("format".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string format = args[j++];
                                if (oper != null) {
                                    if (oper.Format != Datenformat.Unbekannt) {
                                        Melde("Datenformat mehrfach angegeben, ignoriere " + 
                                            oper.Format.ToString(), eMeldTyp.Warnung);
                                    }
                                    // Exact, case-insensitive names xml, cte and sqlite; anything
                                    // else leaves Unbekannt and counts as an error.
                                    oper.Format = (format.ToLower() == "xml") ? Datenformat.XML :
                                        (format.ToLower() == "cte") ? Datenformat.CTE :
                                        (format.ToLower() == "sqlite") ? Datenformat.SQLite :
                                        Datenformat.Unbekannt;
                                    if (oper.Format == Datenformat.Unbekannt) {
                                        Melde("Datenformat unbekannt: " + format, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                } else {
                                    Melde("Datenformat angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("komprimiert".StartsWith(opt) || "unkomprimiert".StartsWith(opt)) {
                                // A prefix of "komprimiert" selects gz, otherwise the option was a
                                // prefix of "unkomprimiert" and selects no compression; "-k" and
                                // "-ko" never arrive here because korrektur matches first, so
                                // "-kom" is the shortest form.
                                if (oper != null) {
                                    if (oper.Kompression != Datenkompression.Unbekannt) {
                                        Melde("Datenkompression mehrfach angegeben, ignoriere " + 
                                            oper.Kompression.ToString(), eMeldTyp.Warnung);
                                    }
                                    oper.Kompression = "komprimiert".StartsWith(opt) ? 
                                        Datenkompression.gz : 
                                        Datenkompression.Ohne;
                                } else {
                                    Melde("Datenkompression angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("host".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string host = args[j++];
                                // Host, datenbank, schema, username and passwort share one rule:
                                // an unset data kind becomes Datenbank, a different earlier value
                                // for the same field is warned about and replaced, an equal one
                                // passes silently, and an operation marked for another data kind
                                // is switched to Datenbank with a warning.
                                if (oper != null) {
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                    else if (oper.Daten == Datenart.Datenbank) {
                                        if (oper.Host != null && (!(oper.Host.Equals(host)))) Melde(
                                            "Hostname mehrfach angegeben, ignoriere " + oper.Host, eMeldTyp.Warnung);
                                    } else {
                                        Melde("Datenart mehrfach angegeben, ignoriere " +
                                            oper.Daten.ToString() + " für Hostname " + host, eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datenbank;
                                    }
                                    oper.Host = host;
                                } else {
                                    Melde("Hostname angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("datenbank".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string dbase = args[j++];
                                if (oper != null) {
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                    else if (oper.Daten == Datenart.Datenbank) {
                                        if (oper.Datenbank != null && (!(oper.Datenbank.Equals(dbase)))) Melde(
                                            "Datenbank mehrfach angegeben, ignoriere " + oper.Datenbank, eMeldTyp.Warnung);
                                    } else {
                                        Melde("Datenart mehrfach angegeben, ignoriere " + 
                                            oper.Daten.ToString() + " für Datenbank " + dbase, eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datenbank;
                                    }
                                    oper.Datenbank = dbase;
                                } else {
                                    Melde("Datenbank angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("schema".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string schema = args[j++];
                                if (oper != null) {
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                    else if (oper.Daten == Datenart.Datenbank) {
                                        if (oper.Schema != null && (!(oper.Schema.Equals(schema)))) Melde(
                                            "Schema mehrfach angegeben, ignoriere " + oper.Schema, eMeldTyp.Warnung);
                                    } else {
                                        Melde("Datenart mehrfach angegeben, ignoriere " +
                                            oper.Daten.ToString() + " für Schema " + schema, eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datenbank;
                                    }
                                    oper.Schema = schema;
                                } else {
                                    Melde("Schema angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("username".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string user = args[j++];
                                if (oper != null) {
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                    else if (oper.Daten == Datenart.Datenbank) {
                                        if (oper.User != null && (!(oper.User.Equals(user)))) Melde(
                                            "Benutzername mehrfach angegeben, ignoriere " + 
                                            oper.User, eMeldTyp.Warnung);
                                    } else {
                                        Melde("Datenart mehrfach angegeben, ignoriere " + 
                                            oper.Daten.ToString() + " für Benutzername " + user, eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datenbank;
                                    }
                                    oper.User = user;
                                } else {
                                    Melde("Benutzername angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("passwort".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string pass = args[j++];
                                if (oper != null) {
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                    else if (oper.Daten == Datenart.Datenbank) {
                                        // The password warnings never include the password values
                                        // themselves.
                                        if (oper.Pass != null && (!(oper.Pass.Equals(pass)))) Melde(
                                            "Passwort mehrfach angegeben, ignoriere bisherigen Wert", eMeldTyp.Warnung);
                                    } else {
                                        Melde("Datenart mehrfach angegeben, ignoriere " + 
                                            oper.Daten.ToString() + " für Passwort", eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datenbank;
                                    }
                                    oper.Pass = pass;
                                } else {
                                    Melde("Passwort angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("port".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string port = args[j++];
                                if (oper != null) {
                                    try {
                                        // int.Parse failures, non-numeric or outside the int
                                        // range, land in the catch and become an error; a stored
                                        // port only counts as set when it is positive.
                                        int nport = int.Parse(port);
                                        if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                        else if (oper.Daten == Datenart.Datenbank) {
                                            if (oper.Port > 0 && (!(oper.Port.Equals(nport))))
                                                Melde("Portnummer mehrfach angegeben, ignoriere " + 
                                                    oper.Port.ToString(), eMeldTyp.Warnung);                                        } else {
                                            Melde("Datenart mehrfach angegeben, ignoriere " + 
                                                oper.Daten.ToString() + " für Portnummer " + nport.ToString(), eMeldTyp.Warnung);
                                            oper.Daten = Datenart.Datenbank;
                                        }
                                        oper.Port = nport;
                                    } catch (Exception ex) {
                                        string tmp = ex.Message;
                                        Melde("Ungültige Portnummer angegeben: " + port, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                } else {
                                    Melde("Portnummer angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("threads".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string threads = args[j++];
                                if (oper != null) {
                                    try {
                                        int anzahlThreads = int.Parse(threads);
                                        // The thread count does not touch the data kind; a stored
                                        // count of zero or more that differs from the new one is
                                        // reported as replaced.
                                        if (oper.Threads >= 0 && (!(oper.Threads.Equals(anzahlThreads))))
                                            Melde("Threadanzahl mehrfach angegeben, ignoriere " + 
                                                oper.Threads.ToString(), eMeldTyp.Warnung);
                                        oper.Threads = anzahlThreads;
                                    } catch (Exception ex) {
                                        string tmp = ex.Message;
                                        Melde("Ungültige Threadanzahl angegeben: " + threads, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                } else {
                                    Melde("Threadanzahl angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("dimension".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string dim = args[j++];
                                if (oper != null) {
                                    try {
                                        int ndim = int.Parse(dim);
                                        // Dimension is accepted for both database and file
                                        // operations; only an unset kind defaults to Datenbank.
                                        if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                        else if (oper.Daten == Datenart.Datenbank || oper.Daten == Datenart.Datei) {
                                            if (oper.Dimension > 0 && (!(oper.Dimension.Equals(ndim)))) Melde(
                                                "Dimension mehrfach angegeben, ignoriere " + 
                                                oper.Dimension.ToString(), eMeldTyp.Warnung);
                                        } else {
                                            Melde("Dimension " + ndim.ToString() + " angegeben, ignoriere für " + 
                                                oper.Daten.ToString(), eMeldTyp.Warnung);
                                            oper.Daten = Datenart.Datenbank;
                                        }
                                        oper.Dimension = ndim;
                                    } catch (Exception ex) {
                                        string tmp = ex.Message;
                                        Melde("Ungültige Dimension angegeben: " + dim, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                } else {
                                    Melde("Dimension angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("dbsrs".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string srs = args[j++];
                                if (oper != null) {
                                    // A system given with -dbsrs fits a database or a SQLite file;
                                    // SQLite is only recognised if -format came earlier, so with
                                    // "-format sqlite" after "-dbsrs" a file operation is switched
                                    // to Datenbank with a warning. The same order rule applies to
                                    // -kodierung.
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                    else if (oper.Daten == Datenart.Datenbank || (
                                                oper.Daten == Datenart.Datei && oper.Format == Datenformat.SQLite)) {
                                        if (oper.Srs != eKoordRefSys.Unbekannt) Melde(
                                            "Koordinatenreferenzsystem mehrfach angegeben, ignoriere " + 
                                            oper.Srs.ToString(), eMeldTyp.Warnung);
                                    } else {
                                        Melde("Koordinatenreferenzsystem " + srs + 
                                            " angegeben, ignoriere für " + oper.Daten.ToString(), eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datenbank;
                                    }
                                    try {
                                        oper.Srs = GibSrs(srs);
                                    } catch (Exception ex) {
                                        string tt = Ausnahme.GibAusnahmeText(ex);
                                        Melde("Ungültiges Koordinatenreferenzsystem angegeben: " + srs, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                } else {
                                    Melde("Koordinatenreferenzsystem angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("kodierung".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string dbenc = args[j++];
                                if (oper != null) {
                                    if (oper.Daten == Datenart.Unbekannt) oper.Daten = Datenart.Datenbank;
                                    else if (oper.Daten == Datenart.Datenbank || (
                                                oper.Daten == Datenart.Datei && oper.Format == Datenformat.SQLite)) {
                                        if (oper.Kodierung != Zeichenkodierung.Unbekannt) Melde(
                                            "Zeichenkodierung mehrfach angegeben, ignoriere " + 
                                            oper.Kodierung.ToString(), eMeldTyp.Warnung);
                                    } else {
                                        Melde("Zeichenkodierung " + dbenc + " angegeben für " + 
                                            oper.Daten.ToString(), eMeldTyp.Warnung);
                                        oper.Daten = Datenart.Datenbank;
                                    }
                                    try {
                                        // GibKodierung accepts spellings such as "utf-8" or
                                        // "ISO-8859-1" and throws otherwise; its result is mapped
                                        // onto the Zeichenkodierung values stored in operations.
                                        eKodierung enc = GibKodierung(dbenc);
                                        oper.Kodierung = (enc == eKodierung.Latin1) ?
                                            Zeichenkodierung.Latin1 :
                                            (enc == eKodierung.UTF8) ? Zeichenkodierung.UTF8 :
                                            (enc == eKodierung.Cp1252) ? Zeichenkodierung.Windows1252 :
                                            Zeichenkodierung.Unbekannt;
                                    } catch (Exception ex) {
                                        string tt = Ausnahme.GibAusnahmeText(ex);
                                        Melde("Ungültige Zeichenkodierung angegeben: " + dbenc, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                } else {
                                    Melde("Zeichenkodierung angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("generisch".StartsWith(opt) || "getypt".StartsWith(opt)) {
                                if (oper != null) {
                                    // "-g" and "-ge" are prefixes of both names; Generisch is true
                                    // only when the option is not also a prefix of "getypt", so
                                    // "-g" and "-ge" select the typed form and at least "-gen" is
                                    // needed for generic.
                                    oper.Generisch = !"getypt".StartsWith(opt);
                                } else {
                                    Melde("Geometrieformat angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("reduzieren".StartsWith(opt) || "komplett".StartsWith(opt)) {
                                if (oper != null) {
                                    // Reduzieren is false only for a prefix of "komplett"; because
                                    // "-ko" means korrektur and "-kom" and "-komp" mean
                                    // komprimiert, "-kompl" is the shortest form of komplett,
                                    // while "-r" selects reduzieren.
                                    oper.Reduzieren = !"komplett".StartsWith(opt);
                                } else {
                                    Melde("Geometrieumfang angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("expressgeo".StartsWith(opt) || "ohneexpressgeo".StartsWith(opt)) {
                                if (oper != null) {
                                    // "-e" through "-exp" mean export, so "-expr" is needed for
                                    // expressgeo; "-o" is enough for ohneexpressgeo, which clears
                                    // the flag.
                                    oper.ExpressGeo = !"ohneexpressgeo".StartsWith(opt);
                                } else {
                                    Melde("Express-Geometrieflagge angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("ignoriereschemafehler".StartsWith(opt)) {
                                if (oper != null) {
                                    // "-ignoriere" matches schema errors first; ignoring load
                                    // errors needs at least "-ignorierel".
                                    oper.IgnoriereSchemafehler = true;
                                } else {
                                    Melde("Schemafehler-Flagge angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("ignoriereladefehler".StartsWith(opt)) {
                                if (oper != null) {
                                    oper.IgnoriereLadefehler = true;
                                } else {
                                    Melde("Schemafehler-Flagge angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("lokaleid".StartsWith(opt)) {
                                if (oper != null) {
                                    // A switch without value; "-l" suffices and sets KeepLocal for
                                    // identifiers.
                                    oper.LokaleId = Identifikatoren.KeepLocal;
                                } else {
                                    Melde("ID-Flagge angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("textpool".StartsWith(opt)) {
                                if (oper != null) {
                                    // A switch without value; it needs "-te" because "-t" is
                                    // transformiere.
                                    oper.Textpool = Texte.KeepPool;
                                } else {
                                    Melde("ID-flagge angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("fblversion".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string tv = args[j++];
                                if (oper != null) {
                                    try {
                                        String ft = "Fachbedeutungen ";
                                        // The value is prefixed with "Fachbedeutungen " unless it
                                        // already starts with it, so "2.0" and "Fachbedeutungen
                                        // 2.0" name the same list; a null or invalid result is an
                                        // error.
                                        FblVersion vsn = FblVersion.Erzeuge(tv.StartsWith(ft) ? tv : ft + tv);
                                        if (vsn == null || (!vsn.IstGueltig())) {
                                            Melde("Ungültige Fachbedeutungslisten-Version angegeben: " + tv, eMeldTyp.Fehler);
                                            b = false;
                                        } else oper.Fbv = vsn;
                                    } catch (Exception ex) {
                                        string tt = ex.Message;
                                        Melde("Ungültige Fachbedeutungslisten-Version angegeben: " + tv, eMeldTyp.Fehler);
                                        b = false;
                                    }
                                } else {
                                    Melde("Ziel-Version angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("profildatei".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string pf = args[j++];
                                if (oper != null) {
                                    // Profile file and name are stored as given, a repeat replaces
                                    // the old value with a warning, and their contents are not
                                    // examined while parsing; "-prof" reaches the file option and
                                    // "-profiln" is needed for the name.
                                    if (oper.Profildatei != null) Melde("Profil-Dateiname mehrfach angegeben, ignoriere " + oper.Profildatei, eMeldTyp.Warnung);
                                    oper.Profildatei = pf;
                                } else {
                                    Melde("Profil-Dateiname angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("profilname".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string pn = args[j++];
                                if (oper != null) {
                                    if (oper.Profilname != null) Melde("Profil-Name mehrfach angegeben, ignoriere " + oper.Profilname, eMeldTyp.Warnung);
                                    oper.Profilname = pn;
                                } else {
                                    Melde("Profil-Name angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("sqlskript".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string sq = args[j++];
                                if (oper != null) {
                                    if (oper.SQLSkripte.Contains(sq)) Melde("SQL-Skript-Datei für Nachbehandlung mehrfach angegeben " + sq, eMeldTyp.Warnung);
                                    // The script has to exist when the command line is parsed; a
                                    // missing file is reported as a warning yet blocks the run by
                                    // clearing b. A path given twice is warned about and still
                                    // added a second time.
                                    FileInfo info = new FileInfo(sq);
                                    if (info.Exists) oper.SQLSkripte.Add(sq);
                                    else {
                                        Melde("SQL-Skript-Datei für Nachbehandlung nicht gefunden " + sq, eMeldTyp.Warnung);
                                        b = false;
                                    }
                                } else {
                                    Melde("SQL-Skriptdatei für Nachbehandlung angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else if ("initskript".StartsWith(opt)) {
                                if (j >= n) {
                                    short_option = true;
                                    break;
                                }
                                string sq = args[j++];
                                if (oper != null) {
                                    // Init scripts follow the same rules as -sqlskript and are
                                    // reached with "-in" or longer.
                                    if (oper.InitSkripte.Contains(sq)) Melde("SQL-Skript-Datei für Initialisierung mehrfach angegeben " + sq, eMeldTyp.Warnung);
                                    FileInfo info = new FileInfo(sq);
                                    if (info.Exists) oper.InitSkripte.Add(sq);
                                    else {
                                        Melde("SQL-Skript-Datei für Initialisierung nicht gefunden " + sq, eMeldTyp.Warnung);
                                        b = false;
                                    }
                                } else {
                                    Melde("SQL-Skriptdatei für Initialisierung angegeben, Operation unbekannt.", eMeldTyp.Fehler);
                                    b = false;
                                }
                            } else {
                                // Any option matching no known name is an error; parsing
                                // continues.
                                Melde("Operation \"" + op + "\" unbekannt", eMeldTyp.Fehler);
                                b = false;
                            }
                        }
                    }
                    // On any error the whole command line is echoed with a warning and nothing is
                    // executed.
                    if ((!b) || short_option) {
                        string msg = "Fehler in Kommandozeile, es erfolgt keine Aktion. " +
                            (short_option ? "Es fehlt ein Argument an Position " + j.ToString() + ". " : "") +
                            "Übergebene Argumente: " + ((args == null) ? "keine" : "");
                        Melde(msg, eMeldTyp.Warnung);
                        // Only the argument right after an option that is a prefix of "passwort"
                        // is shown as "***"; since "-p" is such a prefix, a log file name given
                        // with "-p" is masked too.
                        bool maskNext = false;
                        foreach (string op in args)
                        {                            
                            Melde("    " + (maskNext ? "***" : op), eMeldTyp.Info);
                            maskNext = op.StartsWith("-") && "passwort".StartsWith(op.Substring(1).ToLower());
                        }
                        return;
                    }
                } else {
                    Melde("Es wurden keine Parameter übergeben, es erfolgt keine Aktion.",
                        eMeldTyp.Warnung);
                    return;
                }

                // The tool object exists only once parsing succeeded; its messages reach
                // MeldeKonsole through a Melder.
                tool = new OKSTRAWerkzeug(false, true);
                tool.Meldekanal = new Melder(MeldeKonsole);

                bool b_check_ok = true;
                // Every operation is checked even after a failure, so all problems are reported
                // before deciding; b_check_ok stays true only if all of them pass.
                foreach (Operation op in operList) {
                    bool ok = true;
                    if (op.Aktion == Operationsart.Unbekannt) {
                        string tmp = "Art der Operation unbekannt";
                        Melde(tmp, eMeldTyp.Fehler);
                        ok = false;
                    }
                    IExekutor exec = op.Exekutor;
                    // A missing executor is reported as an unknown data kind when none was set,
                    // otherwise as not connected; Pruefe reports its own problems.
                    if (exec == null) {
                        string tmp = "Operation \"" + op.Aktion.ToString() + "\": ";
                        if (op.Daten == Datenart.Unbekannt) tmp += "Art der Daten zur Operation unbekannt";
                        else tmp += "ist nicht angeschlossen";
                        Melde(tmp, eMeldTyp.Fehler);
                        ok = false;
                    } else if (!exec.Pruefe(op, tool)) {
                        ok = false;
                    }
                    b_check_ok &= ok;
                }
                // A single failed check prevents every operation from running.
                if (!b_check_ok) {
                    Melde("Es gab Fehler bei der Untersuchung der auszuführenden Operationen, " 
                        + "es erfolgt keine Aktion", eMeldTyp.Warnung);
                    return;
                }

                // From here on the global log writes only its file and no longer forwards to the
                // listener it chained to, and on disposal it clears the registration instead of
                // restoring that listener.
                if (batchProt != null) batchProt.EntferneKanal2();
                // The bar registers itself as progress watcher on construction and is shared by
                // all operations.
                progress = new BatchFortschritt();
                BatchProtokollant bp = null;
                BatchProtokollant lp = null;
                int i = 0;
                // Suffix for messages such as "Operation 2 von 5"; i counts operations from 1.
                String part = " von " +  operList.Count.ToString();
                foreach (Operation op in operList) {
                    string msg = "";
                    try
                    {
                        ++i;
                        // Exekutor is not null here, because the check stage stopped the run for
                        // any operation without one.
                        msg = DateTime.Now.ToString() + " " + op.Exekutor.Beschreibe(op);
                        Melde(msg, eMeldTyp.Info);
                        op.Fortschritt = progress;
                        // Per operation, bp is an optional file log of type Log and lp a fileless
                        // listener of type Protokoll; both register themselves on construction,
                        // and lp feeds each message to the progress bar's info text and latches
                        // the error phrases read below.
                        if (op.Protokoll != null) bp = new BatchProtokollant(op.Protokoll, 
                            eProtokollTyp.Log, progress);
                        lp = new BatchProtokollant(null, eProtokollTyp.Protokoll, progress);
                        // The executor's own result is the starting value; the flags below can
                        // only turn it false.
                        bool ok = op.Exekutor.FuehreAus(op, tool, null, null);

                        string tmp = " Bitte prüfen Sie das Protokoll und verwenden Sie den " +
                                "geladenen Datenbestand nicht weiter.";
                        // Each flag is read exactly once, because reading clears it. Schema errors
                        // fail the operation unless IgnoriereSchemafehler is set, profile errors
                        // only when the operation has a profile, load errors unless
                        // IgnoriereLadefehler is set; the message is shown on the console and
                        // logged even when the error is ignored.
                        if (lp.SchemaFehlerGemeldet)
                        {
                            msg = "Bei der Validierung des XML-Datenformats sind Fehler gemeldet worden.";
                            if (op.IgnoriereSchemafehler) msg += " Schemafehler werden auf " + 
                                "Anforderung ignoriert, Laden wird fortgesetzt.";
                            else msg += tmp;
                            MeldeKonsole("");
                            MeldeKonsole(msg);
                            Melde(msg, eMeldTyp.Warnung);
                            if (!op.IgnoriereSchemafehler) ok = false;
                        }

                        if (lp.ProfilFehlerGemeldet)
                        {
                            msg = "Bei der Anwendung des Profils sind Fehler gemeldet worden." + tmp;
                            MeldeKonsole("");
                            MeldeKonsole(msg);
                            Melde(msg, eMeldTyp.Warnung);
                            if (op.Profil != null) ok = false;
                        }

                        if (lp.LadeFehlerGemeldet)
                        {
                            msg = "Beim Laden der Daten sind Fehler gemeldet worden.";
                            if (op.IgnoriereLadefehler) msg += " Ladefehler werden auf Anforderung ignoriert, Laden wird fortgesetzt.";
                            else msg += tmp;
                            MeldeKonsole("");
                            MeldeKonsole(msg);
                            Melde(msg, eMeldTyp.Warnung);
                            if (!op.IgnoriereLadefehler) ok = false;
                        }
                        // b_check_ok entered this loop true, so it turns false with the first
                        // failed operation.
                        b_check_ok &= ok;

                        // bp is disposed and cleared here so the finally block does not dispose it
                        // a second time; lp is left to the finally block.
                        if (bp != null)
                        {
                            bp.Vernichte();
                            bp = null;
                        }
                        op.Fortschritt = null;
                        // The first failure ends the run, and later operations are not started.
                        if (!b_check_ok)
                        {
                            MeldeKonsole("");
                            msg = DateTime.Now.ToString() + " Es gab Fehler bei der Ausführung der " +
                                "Operation " + i.ToString() + part + 
                                ", die weitere Bearbeitung wird abgebrochen";
                            MeldeKonsole(msg);
                            Melde(msg, eMeldTyp.Warnung);
                            return;
                        }
                        MeldeKonsole("");
                        msg = DateTime.Now.ToString() + "   ---> Operation durchgeführt";
                        Melde(msg, eMeldTyp.Info);
                    }
                    catch(Exception tmp)
                    {
                        // The failure and the exception text are reported on the console and in
                        // the log; each fallback only runs if the previous reporting path threw:
                        // first plain Console.WriteLine of message and stack trace, then writing
                        // both exceptions to the relative file name OKSTRA-Skript_Error.log, and
                        // finally the last exception is dropped.
                        try
                        {
                            MeldeKonsole("");
                            msg = DateTime.Now.ToString() + " Es gab Fehler bei der Ausführung der " + 
                                "Operation " + i.ToString() + part + 
                                ", die weitere Bearbeitung wird abgebrochen. Meldung: ";
                            MeldeKonsole(msg);
                            Melde(msg, eMeldTyp.Fehler);
                            msg = Ausnahme.GibAusnahmeText(tmp);
                            MeldeKonsole(msg);
                            Melde(msg, eMeldTyp.Info);
                        } catch (Exception tmp2) {
                            string sMessage = tmp2.Message;
                            string sStackTrace = tmp2.StackTrace;
                            try {
                                Console.WriteLine("Abbruchfehler: " + sMessage);
                                Console.WriteLine("Abbruchfehler: " + sStackTrace);
                            } catch (Exception tmp3) {
                                try {
                                    DateiAusgabe ausgabe = DateiAusgabe.Erzeuge("OKSTRA-Skript_Error.log");
                                    ausgabe.Oeffne();
                                    ausgabe.SchreibeZeile(sMessage);
                                    ausgabe.SchreibeZeile(sStackTrace);
                                    ausgabe.SchreibeZeile("");
                                    ausgabe.SchreibeZeile(tmp3.Message);
                                    ausgabe.SchreibeZeile(tmp3.StackTrace);
                                    ausgabe.Schliesse();
                                    ausgabe.Vernichte();
                                } catch (Exception tmp4) {
                                    string tt = tmp4.Message;
                                }
                            }
                        }
                        return;
                    }
                    finally
                    {
                        // Runs on every exit from the iteration, including the returns above; bp
                        // is already null here if it was disposed in the try block.
                        if (bp != null) bp.Vernichte();
                        if (lp != null) lp.Vernichte();
                    }
                }
                // The bar is disposed only after all operations completed.
                if (progress != null) progress.Vernichte();
            }
        }

        /// <summary>
        /// Console output filter: messages with the listed type prefixes or containing any listed
        /// phrase are dropped here; all others are written after making room above the progress bar
        /// row.
        /// </summary>
        private static void MeldeKonsole(string text)
        {
            if (
                (!text.StartsWith("warnung ")) &&
                (!text.StartsWith("Warnung: ")) &&
                (!text.StartsWith("debug ")) &&
                (!text.StartsWith("fehler ")) &&
                (!text.StartsWith("abbruch ")) &&
                (!text.Contains("mit OKSTRA-Schemadatenbank")) &&
                (!text.Contains("Validierung")) &&
                (!text.Contains("Beginn des Logs")) &&
                (!text.Contains("XML-Datei ist geprüft")) &&
                (!text.Contains("Konverter Version")) &&
                (!text.Contains("Fachobjekt vom Typ")) &&
                (!text.Contains("Starte Erzeugung")) &&
                (!text.Contains("Starte Befüllung")) &&
                (!text.Contains("Bereinige Geometrie")) &&
                (!text.Contains(": Starte Objektart ")) &&
                (!text.Contains("Starte Nachbearbeitung")) &&
                (!text.Contains("Starte Geometrienachbehandlung")) &&
                (!text.Contains("Datenbank-Timeoutfaktor")) &&
                (!text.Contains("gelagerte Skripte aus")) &&
                (!text.Contains("gelagertes Skript aus")) &&
                (!text.Contains("Definiere alle Tabellen")) &&
                (!text.Contains("Lade Daten")) &&
                (!text.Contains("Lade Schlüsseltabellen")) &&
                (!text.Contains("Erzeuge Indizes")) &&
                (!text.Contains("Erzeuge Einschränkungen")) &&
                (!text.Contains("Beginne Vorbereitung der Datenübertragung"))
                )
            {
                // Same conversion as the progress bar: encode with the system default code page,
                // then decode those bytes as UTF-8.
                Byte[] textAsBytes = Encoding.Default.GetBytes(text);
                string strOut = Encoding.UTF8.GetString(textAsBytes);
                // Rows the message needs: 1 + length / width, e.g. 250 characters in a 120-column
                // window give 1 + 2 = 3. With width 0 it is 1 and the scrolling below is skipped.
                int msgLines = 1 + (windowSize.Item2 > 0 ? strOut.Length / windowSize.Item2 : 0);
                bool repaint = false;
                // Scrolling is needed when the saved cursor row lies within msgLines + 1 rows of
                // the bottom, so the message would reach the bar row: with height 40 and 3 rows it
                // triggers from row 36. The saved row moves up by msgLines - 1, that many plus one
                // blank full-width lines scroll the window, and the cursor returns to the new
                // saved spot.
                if (windowSize.Item2 > 0 && cursorPosition.Item2 >= windowSize.Item1 - msgLines - 1) {
                    cursorPosition = new Tuple<int, int>(Console.CursorLeft, Console.CursorTop - msgLines + 1);
                    for (; msgLines-- >0;)
                    {
                        repaint = true;
                        Console.WriteLine("".PadLeft(windowSize.Item2, ' '));
                    }
                    Console.SetCursorPosition(cursorPosition.Item1, cursorPosition.Item2);
                }
                Console.WriteLine(strOut);
                // Scrolling moved the bar's row, so the bar is redrawn at the bottom after the
                // message.
                if (repaint && progress != null) {
                    progress.Refresh();
                }
            }
        }

        /// <summary>
        /// Preload-Protokollant, sendet Meldungen ohne Kanal weg
        /// </summary>
        /// <param name="text">Meldungstext</param>
        /// <param name="typ">Meldungstyp</param>
        public static void Melde(string text, eMeldTyp typ)
        {
            // Goes to whatever Protokollant Umgebung has registered for Log, with number -1; early
            // on that is the console listener, later possibly a file log.
            Umgebung.Melde(-1, text, typ, eProtokollTyp.Log);
        }

        /// <summary>
        /// RundownExceptionCatcher is swapped in first, so an exception during the cleanup below
        /// goes to that handler instead of this one again. The message is shown and logged as
        /// Dramatisch; the finally block closes the tool and disposes both listeners the same way
        /// Main does at its end.
        /// </summary>
        private static void UnhandledExceptionCatcher(object sender, ThreadExceptionEventArgs ex) {
            try {
                Application.ThreadException -= new ThreadExceptionEventHandler
                    (UnhandledExceptionCatcher);
                Application.ThreadException += new ThreadExceptionEventHandler
                    (RundownExceptionCatcher);
                Exception exception = ex.Exception;
                Type type = exception.GetType();
                MeldeKonsole(internal_error + exception.Message);
                Umgebung.Melde(-1, internal_error + exception.Message, eMeldTyp.Dramatisch,
                    eProtokollTyp.Log);
            } finally {
                tool.Schließe();
                Umgebung.Registriere((Protokollant)null);
                if (batchProt != null) {
                    try {
                        batchProt.Vernichte();
                    } finally {
                        batchProt = null;
                    }
                }
                if (protokoll != null) {
                    try {
                        protokoll.Vernichte();
                    } finally {
                        protokoll = null;
                    }
                }
            }
        }

        /// <summary>
        /// Second-stage handler: shows the message on the console and asks Application to exit.
        /// </summary>
        private static void RundownExceptionCatcher(object sender, ThreadExceptionEventArgs ex) {
            MeldeKonsole("Unerwarteter Systemfehler beim Schliessen der Anwendung:\n" + ex.Exception.Message);
            Application.Exit();
            return;
        }

        /// <summary>
        /// On first call builds mapVersion from the Oklabi version enumerator: each version is
        /// stored under GibText(true) as the enumerated object and under GibText() as the result of
        /// Kopiere. A key occurring twice throws, which the migriere option reports as an invalid
        /// version.
        /// </summary>
        private static bool FindeVersion(string strVsn) {
            if (mapVersion == null) {
                mapVersion = new Hashtable();
                Enumerator en = Oklabi_NET.Version.GibEnumerator();
                while (!en.IstBeendet()) {
                    Oklabi_NET.Version vsn = en.GibObjekt<Oklabi_NET.Version>();
                    string s = vsn.GibText(true);
                    if (mapVersion.ContainsKey(s)) {
                        throw new Exception("Fehler bei Versionsbestimmung: " + s);
                    }
                    mapVersion.Add(s, vsn);
                    s = vsn.GibText();
                    if (mapVersion.ContainsKey(s)) {
                        throw new Exception("Fehler bei Versionsbestimmung: " + s);
                    }
                    mapVersion.Add(s, vsn.Kopiere());
                    en.Weiter();
                }
            }
            // A trailing ".0" is removed before lookup, so "3.0" is looked up as "3", and a key
            // that itself ends in ".0" cannot be reached by its full text.
            if (strVsn.EndsWith(".0"))
                return mapVersion.ContainsKey(strVsn.Substring(0, strVsn.Length - 2));
            else
                return mapVersion.ContainsKey(strVsn);
        }

        /// <summary>
        /// Same ".0" handling as FindeVersion; returns null for unknown text, and the exceptions
        /// FindeVersion throws pass through.
        /// </summary>
        private static Oklabi_NET.Version GibVersion(string strVsn) {
            if (FindeVersion(strVsn)) {
                if (strVsn.EndsWith(".0"))
                    return mapVersion[strVsn.Substring(0, strVsn.Length - 2)] as Oklabi_NET.Version;
                else
                    return mapVersion[strVsn] as Oklabi_NET.Version;
            } else
                return null;
        }

        private static eKoordRefSys GibSrs(string strSrs) {
            // Matching is case-insensitive through ToUpper; each GK zone 2 to 5 has two accepted
            // spellings, and "OHNE" and "UNDEFINIERT" both give Undefiniert.
            string s = strSrs.ToUpper();
            if (s.Equals("GK2DHDN")) return eKoordRefSys.GK2_DHDN;
            else if (s.Equals("DE_DHDN_3GK2")) return eKoordRefSys.GK2_DHDN;
            else if (s.Equals("GK3DHDN")) return eKoordRefSys.GK3_DHDN;
            else if (s.Equals("DE_DHDN_3GK3")) return eKoordRefSys.GK3_DHDN;
            else if (s.Equals("GK4DHDN")) return eKoordRefSys.GK4_DHDN;
            else if (s.Equals("DE_DHDN_3GK4")) return eKoordRefSys.GK4_DHDN;
            else if (s.Equals("GK5DHDN")) return eKoordRefSys.GK5_DHDN;
            else if (s.Equals("DE_DHDN_3GK5")) return eKoordRefSys.GK5_DHDN;
            else if (s.Equals("UTM32N")) return eKoordRefSys.UTM32N;
            else if (s.Equals("UTM33N")) return eKoordRefSys.UTM33N;
            else if (s.Equals("PULK42_83_33")) return eKoordRefSys.Pulk42_83_og33;
            else if (s.Equals("PULK42_83_34")) return eKoordRefSys.Pulk42_83_og34;
            else if (s.Equals("PULK42_83_35")) return eKoordRefSys.Pulk42_83_og35;
            else if (s.Equals("WGS84")) return eKoordRefSys.WGS84;
            else if (s.Equals("ETRS89")) return eKoordRefSys.ETRS89;
            else if (s.Equals("OHNE") || s.Equals("UNDEFINIERT")) return eKoordRefSys.Undefiniert;
            else if (s.Equals("DHHN92")) return eKoordRefSys.DHHN92;
            else if (s.Equals("DHHN_2016")) return eKoordRefSys.DHHN_2016;
            // Unknown names throw; the option parser turns the exception into an invalid-system
            // error.
            throw new Exception("Nicht unterstütztes Koordinatenrefenzsystem: " + strSrs);
        }

        private static eKodierung GibKodierung(string strEnc) {
            // Upper-casing and removing hyphens normalises spellings: "utf-8" becomes "UTF8",
            // "iso-8859-1" becomes "ISO88591", "windows-1252" becomes "WINDOWS1252".
            string s = strEnc.ToUpper().Replace("-", "");
            if (s.Equals("UTF8")) return eKodierung.UTF8;
            else if (s.Equals("LATIN1") || s.Equals("ISO88591")) return eKodierung.Latin1;
            else if (s.Equals("WINDOWS1252") || s.Equals("CP1252")) return eKodierung.Cp1252;
            // Unknown names throw; the kodierung option turns this into an error.
            throw new Exception("Nicht unterstützte Kodierung: " + strEnc);
        }
    }
}
