using m2000bt.Model.Data;
using m2000bt.ViewModel.BaseConfiguration;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.MasterDetailConfiguration;
using m2000bt.View.BaseConfiguration;
using m2000bt.ViewModel.BaseConfiguration.PageConfigurationGenerales;
using m2000bt.ViewModel.BaseConfiguration.PageConfigurationAlarme;
using m2000bt.ViewModel.BaseConfiguration.PageConfigurationGels;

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
