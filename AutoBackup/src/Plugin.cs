/*
 * Keeps backup copies of a to-do list: after each load the list file's XML is read into a DataSet,
 * and after a save to that same file the held DataSet is written as a timestamped XML copy in a
 * folder beside it.
 */
using System;
using ToDo.Plugin;
using System.Data;

namespace AutoBackup
{
    public class Plugin : PluginBase
    {
        private DataSet pDS;
        private string pFileName;

        public Plugin(IComunicator c)
            : base(c)
        {
            // Both handlers share pDS and pFileName; load sets them, save reads them.
            c.AfterLoad += AfterLoad;
            c.AfterSave += AfterSave;
        }

        public override string getPluginName()
        {
            return "Automatic list Backup 1.0 by Jane Doe.\r\n" +
                    "Automatically saves a copy of your To Do list when you make changes.";
        }

        private void AfterLoad(object sender, EventArgs e)
        {
            pDS = new DataSet();
            // Snapshot taken before any edits; a new list (no file name) has none.
            if (Comunicator.FileName != "")
                pDS.ReadXml(Comunicator.FileName);
            pFileName = Comunicator.FileName;
        }

        private void AfterSave(object sender, EventArgs e)
        {
            // A save under a different name, such as a new list's first save, writes no copy.
            if (pFileName == Comunicator.FileName)
            {
                string nm = string.Format("{0}_files\\{1}.xml",
                    pFileName.Substring(0, pFileName.LastIndexOf('.')), DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                System.IO.Directory.CreateDirectory(pFileName.Substring(0, pFileName.LastIndexOf('.')) + "_files");
                // Writes the content as read at load, not what was just saved, without an inline
                // schema.
                pDS.WriteXml(nm, XmlWriteMode.IgnoreSchema);
            } 
        }
    }
}
