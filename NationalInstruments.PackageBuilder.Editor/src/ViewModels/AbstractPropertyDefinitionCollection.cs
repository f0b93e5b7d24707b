/*
 * Gives the property-definition collections one shared list store that derived classes fill. Every
 * list operation on the type is passed straight to the protected Definitions list, except the
 * index setter, which throws. Callers can therefore add, insert and remove definitions, but can't
 * replace one in place.
 */
using System.Collections;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public abstract class AbstractPropertyDefinitionCollection : IList<PropertyDefinition>
    {
        /// <summary>
        /// Derived constructors add entries here. The order they add them in is the order in which
        /// enumeration, IndexOf and the index getter see them.
        /// </summary>
        protected IList<PropertyDefinition> Definitions { get; } = new List<PropertyDefinition>();

        public int Count => Definitions.Count;
        public bool IsReadOnly => false;

        public IEnumerator<PropertyDefinition> GetEnumerator()
        {
            return Definitions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool Contains(PropertyDefinition item)
        {
            return Definitions.Contains(item);
        }

        public int IndexOf(PropertyDefinition item)
        {
            return Definitions.IndexOf(item);
        }

        public PropertyDefinition this[int index]
        {
            get => Definitions[index];
            // Replacing an entry by index always throws NotSupportedException, even though
            // IsReadOnly reports false. To change an entry, remove it and then insert the new one.
            set => throw new System.NotSupportedException();
        }

        public void Add(PropertyDefinition item)
        {
            Definitions.Add(item);
        }

        public void Clear()
        {
            Definitions.Clear();
        }

        public void CopyTo(PropertyDefinition[] array, int arrayIndex)
        {
            Definitions.CopyTo(array, arrayIndex);
        }

        public bool Remove(PropertyDefinition item)
        {
            return Definitions.Remove(item);
        }

        public void Insert(int index, PropertyDefinition item)
        {
            Definitions.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            Definitions.RemoveAt(index);
        }
    }
}
