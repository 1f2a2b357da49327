using System;
using System.Windows.Forms;
using System.Threading;
using System.Resources;
using System.Web;

namespace garlevan.ErrRep
{
    /// <summary>
    /// Base class of the error reporter tool
    /// </summary>
    public class ErrorReporter
    {
        /// <summary>
        /// The adrress of the aspx file of the error reporter
        /// </summary>
        protected string pHttpSite;
        protected string pProgramName;
        protected bool pSwiOnTop;
	
        /// <summary>
        /// Default costructor
        /// </summary>
        /// <param name="parHttpSite">Address of the aspx file</param>
        public ErrorReporter(string parHttpSite, string parProgramName)
        {
            pHttpSite = parHttpSite;
            pProgramName = parProgramName;
            pSwiOnTop = false;
        }

		#region Properties

        public string ReportAddress
        {
            get { return pHttpSite; }
            set { pHttpSite = value; }
        }

        public bool ShowOnTop
        {
            get { return pSwiOnTop; }
            set { pSwiOnTop = value; }
        }

        public string ProgramName
        {
            get { return pProgramName; }
            set { pProgramName = value; }
        }

		#endregion

        #region Public Methods

        /// <summary>
        /// Shows the report dialog modally and blocks until the user sends or dismisses it. Any
        /// exception raised while building or showing the dialog is reported in a message box, so
        /// reporting never throws back into the failing application.
        /// </summary>
        public void Report(string parError)
        {
            try
            {
                frmError f = new frmError(pHttpSite);

                f.SetError(pProgramName, parError);
                // Read on every call, so changing ShowOnTop affects the next report.
                f.TopMost = pSwiOnTop;
                f.ShowDialog();
                f.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "An error occourred while trying to send the error report:\r\n" + ex.ToString(),
                    "Error reporting service", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Report(Exception ex)
        {
            // The full ToString text is sent, including the stack trace and inner exceptions.
            Report(ex.ToString());
        }

        /// <summary>
        /// To be hooked to a Windows Forms app event (typically the Application.ThreadException event)
        /// </summary>
        public void ThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            Report(e.Exception.ToString());
        }

        #endregion
    }
}
