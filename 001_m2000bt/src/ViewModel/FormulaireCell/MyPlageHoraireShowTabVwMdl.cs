/*
 * Turns one day's list of time ranges into eight bindable strings, a start and an end for each of
 * four slots, for display in a table cell. The constructor and setData run the same mapping: entry
 * i of the list drives the Debut/Fin pair for slot i+1, showing formatted times when the entry is
 * enabled and "---" otherwise. Every setter raises a property-change notification so bound views
 * refresh. setData also invokes _valueChanged after refreshing, so a listener can react to the new
 * data.
 */
using System;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.Model.ObjetModifie;
using m2000bt.ViewModel._Base;
using System.Linq;

namespace m2000bt.ViewModel.FormulaireCell
{
    public class MyPlageHoraireShowTabVwMdl : SimpleVwMdl
    {
        /// <summary>
        /// Custom time format of two-digit hours, an escaped literal h and two-digit minutes, so
        /// 8:05 shows as "08h05".
        /// </summary>
        private const string format = "hh\\hmm";
        private string _debutT1;
        private string _finT1;
        private string _debutT2;
        private string _finT2;
        private string _debutT3;
        private string _finT3;
        private string _debutT4;
        private string _finT4;


		// Valeur liée à la DataList
		public MList<TrancheHoraire> _jour;
        public string _nomJour;
		/// <summary>
		/// setData calls this handler directly with no null check, so a subscriber must be attached
		/// before setData runs.
		/// </summary>
		public EventHandler _valueChanged; //Event utilisé comme messageCenter

		// Valeur lier au Binding //
		public string TitreCell
		{
			get
			{
				return _nomJour;
			}
		}
		public string DebutT1
		{
			get
			{
				return _debutT1;
			}
			set
			{

				_debutT1 = value;
				RaisePropertyChanged("DebutT1");
			}
        }
		public string FinT1
		{
			get
			{
				return _finT1;
			}
			set
			{
				_finT1 = value;
				RaisePropertyChanged("FinT1");
			}
		}
		public string DebutT2
		{
			get
			{
				return _debutT2;
			}
			set
			{

				_debutT2 = value;
				RaisePropertyChanged("DebutT2");
			}
		}
		public string FinT2
		{
			get
			{
				return _finT2;
			}
			set
			{
				_finT2 = value;
				RaisePropertyChanged("FinT2");
			}
		}
		public string DebutT3
		{
			get
			{
				return _debutT3;
			}
			set
			{

				_debutT3 = value;
				RaisePropertyChanged("DebutT3");
			}
		}
		public string FinT3
		{
			get
			{
				return _finT3;
			}
			set
			{
				_finT3 = value;
				RaisePropertyChanged("FinT3");
			}
		}
		public string DebutT4
		{
			get
			{
				return _debutT4;
			}
			set
			{

				_debutT4 = value;
				RaisePropertyChanged("DebutT4");
			}
		}
        public string FinT4
		{
			get
			{
				return _finT4;
			}
			set
			{
				_finT4 = value;
				RaisePropertyChanged("FinT4");
			}
        }

		public MyPlageHoraireShowTabVwMdl(MList<TrancheHoraire> jour, string nom)
        {
			// Any exception during the mapping, such as a null list or an index past the end,
			// lands in the catch, which overwrites all eight values with "---", including slots
			// filled before the failure.
			try
			{
				_jour = jour;
				_nomJour = nom;
				
				if (_jour.ElementAt(0)._isEnable)
				{
					DebutT1 = _jour.ElementAt(0)._debut.ToString(format);
					FinT1 = _jour.ElementAt(0)._fin.ToString(format);
				}
				else
				{
					DebutT1 = "---";
					FinT1 = "---";
				}

				if (_jour.ElementAt(1)._isEnable)
				{
					DebutT2 = _jour.ElementAt(1)._debut.ToString(format);
					FinT2 = _jour.ElementAt(1)._fin.ToString(format);
				}
				else
				{
					DebutT2 = "---";
					FinT2 = "---";
				}

				if (_jour.ElementAt(2)._isEnable)
				{
					DebutT3 = _jour.ElementAt(2)._debut.ToString(format);
					FinT3 = _jour.ElementAt(2)._fin.ToString(format);

				}
				else
				{
					DebutT3 = "---";
					FinT3 = "---";
				}

				if (_jour.ElementAt(3)._isEnable)
				{
					DebutT4 = _jour.ElementAt(3)._debut.ToString(format);
					FinT4 = _jour.ElementAt(3)._fin.ToString(format);

				}
				else
				{
					DebutT4 = "---";
					FinT4 = "---";
				}
			}
			catch
			{
				DebutT1 = "---";
				FinT1 = "---";

				DebutT2 = "---";
				FinT2 = "---";

				DebutT3 = "---";
				FinT3 = "---";

				DebutT4 = "---";
				FinT4 = "---";
			}   

			
        }
		public void setData(MList<TrancheHoraire> jourHoraire)
		{
			// The list is stored before formatting, so _jour holds the new list even if the
			// mapping below fails and every slot shows "---".
			_jour = jourHoraire;

			try
			{
				if (jourHoraire.ElementAt(0)._isEnable)
				{
					DebutT1 = jourHoraire.ElementAt(0)._debut.ToString(format);
					FinT1 = jourHoraire.ElementAt(0)._fin.ToString(format);
				}
				else
				{
					DebutT1 = "---";
					FinT1 = "---";
				}

				if (jourHoraire.ElementAt(1)._isEnable)
				{
					DebutT2 = jourHoraire.ElementAt(1)._debut.ToString(format);
					FinT2 = jourHoraire.ElementAt(1)._fin.ToString(format);
				}
				else
				{
					DebutT2 = "---";
					FinT2 = "---";
				}
				if (jourHoraire.ElementAt(2)._isEnable)
				{
					DebutT3 = jourHoraire.ElementAt(2)._debut.ToString(format);
					FinT3 = jourHoraire.ElementAt(2)._fin.ToString(format);
				}
				else
				{
					DebutT3 = "---";
					FinT3 = "---";
				}
				if (jourHoraire.ElementAt(3)._isEnable)
				{
					DebutT4 = jourHoraire.ElementAt(3)._debut.ToString(format);
					FinT4 = jourHoraire.ElementAt(3)._fin.ToString(format);
				}
				else
				{
					DebutT4 = "---";
					FinT4 = "---";
				}
			}
			catch
			{
				DebutT1 = "---";
				FinT1 = "---";

				DebutT2 = "---";
				FinT2 = "---";

				DebutT3 = "---";
				FinT3 = "---";

				DebutT4 = "---";
				FinT4 = "---";
			}

			// Reached after both the normal path and the catch, so listeners are notified only
			// once all eight properties hold their final values.
			_valueChanged(this, new EventArgs());
		}
	}
}
