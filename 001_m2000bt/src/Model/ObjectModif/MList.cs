using m2000bt.Model.Constantes;
using System;
using System.Collections.Generic;
using System.Linq;


namespace m2000bt.Model.ObjetModifie
{
    public class MList<T> : List<T>
    {
        public MList() { }
        public MList(int capacity) : base(capacity) { }
        public MList(List<T> value) : base(value) { }

        /// <summary>
        /// permet de remplacer un element á une position précise
        /// avec prise en compte des position manquante
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void ReplaceAt(ushort index, T item)
        {
            // Past the end, the list pads with default(T) up to index and then appends. For
            // example, ReplaceAt(4, x) on [a, b] gives [a, b, default, default, x]. Inside the
            // range it overwrites in place.
            if (index >= this.Count)
            {
                while (this.Count < index)
                    this.Add(default(T));
                this.Insert(index, item);
            }
            else
            {
                this.RemoveAt(index);
                this.Insert(index, item);
            }
        }
    }
}
