/*
 * Two plain holders for progress display state: ProgressValueText keeps only a tempo, and
 * ProgressValue keeps a double value with a tempo. Both start at zero, and setValue overwrites the
 * fields.
 */
using m2000bt.Model.Data;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.MasterDetailConfiguration;

namespace m2000bt.Model.ObjetModifie
{
    public class ProgressValueText
    {
        public uint _tempo;
        public ProgressValueText()
        {
            this._tempo = 0;
        }
        public void setValue(uint tempo)
        {
            this._tempo = tempo;
        }

    }

    public class ProgressValue
    {
        public double _value;
        public uint _tempo;
        public ProgressValue()
        {
            this._value = 0;
            this._tempo = 0;
        }
        public void setValue(double value, uint tempo)
        {
            this._value = value;
            this._tempo = tempo;
        }

    }
}
