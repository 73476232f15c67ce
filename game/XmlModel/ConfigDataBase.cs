/*
 * Base for the config lists, holding only a parse flag that their Load methods set once their
 * lookup tables are built.
 */
namespace XmlModel
{
    using System;

    [Serializable]
    public abstract class ConfigDataBase : object
    {
        private bool m_IsParse;

        public bool IsParse
        {
            set
            {
                this.m_IsParse = value;
            }
            get
            {
                return this.m_IsParse;
            }
        }
    }
}
