/*
 * Keeps DefaultValue entries in insertion order and looks one up by name and parameters. Find
 * returns the first entry that accepts the pair, so order decides ties: an entry that ignores
 * parameters, placed before an exact one with the same name, hides it.
 */
using System.Collections;

namespace DX_ContextResolver
{
    public class DefaultValueCollection : CollectionBase
    {
        public int Add(DefaultValue defaultValue)
        {
            return this.List.Add(defaultValue);
        }

        public int IndexOf(DefaultValue defaultValue)
        {
            // Compares references, so a separate instance with equal values still gives -1.
            for (int i = 0; i < this.List.Count; i++)
                if (this[i] == defaultValue)
                    return i;
            return -1;
        }

        public void Insert(int index, DefaultValue defaultValue)
        {
            this.List.Insert(index, defaultValue);
        }

        public void Remove(DefaultValue defaultValue)
        {
            this.List.Remove(defaultValue);
        }

        public DefaultValue Find(string context, string parameters)
        {
            foreach (DefaultValue defaultValue in this)
                if (defaultValue.Matches(context, parameters))
                    return defaultValue;
            return null;
        }

        public DefaultValue this[int index]
        {
            get { return (DefaultValue)this.List[index]; }
            set { this.List[index] = value; }
        }
    }
}
