using System;
using System.Windows.Forms;
using garlevan.ErrRep;

namespace ToDo {
    public class Utility {
        public static bool SwiPri = true;


        /// <summary>
        ///  Object To Boolean
        /// </summary>
        /// <param name="b">Converts DBNull to False</param>
        /// <returns>Returns False if DBNull</returns>
        public static bool OtB(object b) {
            if (b == null || b == DBNull.Value)
                return false;
            else
                return (bool)b;
        }

        /// <summary>
        /// Object To Float
        /// </summary>
        /// <param name="f">Converts DBNull to 0</param>
        /// <returns>Returns 0 if DBNull</returns>
        public static float OtF(object f) {
            if (f == null || f == DBNull.Value)
                return (0);
            else
                return (float)f;
        }

        /// <summary>
        /// Object To Int
        /// </summary>
        /// <param name="f">Converts DBNull to 0</param>
        /// <returns>Returns 0 if DBNull</returns>
        public static int OtI(object f) {
            if (f == null || f == DBNull.Value)
                return (0);
            else
                return (int)f;
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted SQL literal; null input
        /// throws.
        /// </summary>
        public static string S4SQL(string parS) {
            return parS.Replace("'", "''");
        }

        /// <summary>
        /// Keeps the text after the last backslash or slash; with neither LastIndexOfAny gives -1,
        /// so the whole string comes back.
        /// </summary>
        public static string StripPath(string parPath) {
            return parPath.Substring(parPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }

        [STAThread]
        static void Main(string[] Args) {
            ErrorReporter Rep = new ErrorReporter("http://errors.example/errep.php", "ToDo");
            // Hooked before any form exists, so errors on the UI thread while running are
            // reported.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Rep.ThreadExceptionHandler);
            Application.EnableVisualStyles();
            // Lets pending messages run before the main form is built.
            Application.DoEvents();

            frmMain frm = null;
            try {
                frm = new frmMain();
            } catch (Exception E) {
                Rep.Report(E);
            }

            if (frm != null) {
                // Switches are matched exactly and case-sensitively; unknown ones are ignored, and
                // they are applied before Run so the form sees them on load.
                foreach (string i in Args) {
                    switch (i) {
                        case "/safe":
                            frm.SafeStart = true;
                            break;
                        case "/h":
                        case "/hide":
                        case "/hidden":
                            frm.Hidden = true;
                            break;
                    }
                }
                Application.Run(frm);
            }
        }
    }
}
