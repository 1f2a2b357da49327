using System.Windows.Forms;

namespace ToDo.Plugin
{
    #region " Public Classes "

    /// <summary>
    /// This class is interface from which you can access the ToDoList main form.
    /// </summary>
    public class PluginBase
    {
        /// <summary>
        /// The communicator can be replaced later through the Comunicator property, so code should
        /// read it at the time of use rather than keep its own copy.
        /// </summary>
        private IComunicator pComunicator;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parComunicator">IComunicator object you want to be used.</param>
        public PluginBase(IComunicator parComunicator)
        {
            this.pComunicator = parComunicator;
        }

        /// <summary>
        /// Returns wanted name of this plugin.
        /// </summary>
        /// <returns>Plugin name.</returns>
        public virtual string getPluginName()
        {
            return "default plugin";
        }

        /// <summary>
        /// Returns additional control to be added to ToDoList main content panel.
        /// </summary>
        /// <returns>Additional control.</returns>
        public virtual Control [] getAdditionalControls()
        {
            // The base class returns null rather than an empty array, so a host reading these
            // results must treat null as "nothing to add".
            return null;
        }

        /// <summary>
        /// Returns control to be added to ToDoList detail panel.
        /// </summary>
        /// <returns>A control added to detail panel</returns>
        public virtual Control[] getAdditionalDetailControls()
        {
            return null;
        }

        /// <summary>
        /// Returns MenuItems to be added to some ToDoList menu
        /// </summary>
        /// <returns>Menu items to be added to main form menu.</returns>
        public virtual MenuItem [] getAdditionalMenus()
        {
            // Like the control getters, the base returns null; each returned MenuItem carries its
            // own Where value that chooses the host menu.
            return null;
        }

        /// <summary>
        /// This property represents the object through which you can communicate with the main form.
        /// </summary>
        public IComunicator Comunicator
        {
            get
            {
                return this.pComunicator;
            }
            set
            {
                this.pComunicator = value;
            }
        }
    }


    #endregion



}
