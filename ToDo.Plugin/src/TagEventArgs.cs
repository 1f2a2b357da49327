using System;

namespace ToDo.Plugin
{
    #region " Delegates "

    /// <summary>
    /// Handlers receive the payload in e.Tag, which may be null.
    /// </summary>
    public delegate void TagEventHandler(object sender, TagEventArgs e);

    #endregion

    #region " Public Classes "

    /// <summary>
    /// You can send object through this EventArg.
    /// </summary>
    public class TagEventArgs : EventArgs
    {
        private object pTag;

        /// <summary>
        /// The Tag object.
        /// </summary>
        public object Tag
        {
            get
            {
                return pTag;
            }
            set
            {
                pTag = value;
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TagEventArgs()
        {
            // With no argument the Tag starts null, so handlers cannot assume a payload is
            // present.
            this.Tag = null;
        }

        public TagEventArgs(object parTag)
        {
            this.Tag = parTag;
        }
    }

    #endregion

}
