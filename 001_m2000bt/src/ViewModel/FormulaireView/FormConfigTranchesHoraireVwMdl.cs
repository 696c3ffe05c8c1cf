/*
 * Edits the up to four time slots of one day on a working list, so that the on-screen changes can
 * be kept or dropped. The constructor takes the day's list from a MyPlageHoraireShowTabVwMdl,
 * keeps that reference and works on the list returned by FuncStatic.Clone. Each bound property
 * reads and writes one element of the working list. When a start or end crosses a neighbouring
 * bound, the setter moves that bound by one minute. Nearly every setter then hands the working
 * list to the parent through setData, so the parent follows each edit. Validate pops the page, and
 * Cancel hands the kept original back before popping.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

using m2000bt.ViewModel._Base;
using System.Threading.Tasks;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.ViewModel.FormulaireCell;
using m2000bt.Model.ObjetModifie;


namespace m2000bt.ViewModel.FormulaireView
{
    public class FormConfigTranchesHoraireVwMdl : BaseConfCentralVwMdl
    {
        #region Constructor: FormConfigTranchesHoraireVwMdl
        /// <summary>
        /// Working list: elements 0 to 3 hold slots T1 to T4, so it needs at least four elements or
        /// ElementAt throws ArgumentOutOfRangeException.
        /// </summary>
        public MList<TrancheHoraire> _jourHoraireTMP;
        /// <summary>
        /// Same reference as the parent's _jour; only CancelModification uses it, passing it back
        /// to setData.
        /// </summary>
        MList<TrancheHoraire> _jourHoraireOrigine;
        /// <summary>
        /// Parent view model that receives the working list through setData after each accepted
        /// edit.
        /// </summary>
        public MyPlageHoraireShowTabVwMdl _jourHoraireVwMdl;

        public string _nomJour;        
        public string TitreCell
        {
            // Titles the cell with the day name; PropertyChanged is raised only when the text
            // actually changes.
            get { return _nomJour;}
            set
            {
                if (_nomJour != value)
                {
                    _nomJour = value;
                    RaisePropertyChanged("TitreCell");
                }
            }
        }
        /// <summary>
        /// TimeSpan custom format in which the escaped h is a literal, so 08:30 prints as 08h30.
        /// </summary>
        private const string format = "hh\\hmm";


        #region Range value for Tranches
        #region DebutT1
        /// <summary>
        /// Start of slot 1; the other starts and ends follow the same pattern for their slot.
        /// </summary>
        public TimeSpan DebutT1
        {
            get { return _jourHoraireTMP.ElementAt(0)._debut; }
            set
            {                
                if (_jourHoraireTMP.ElementAt(0)._debut != value)
                {                 
                    _jourHoraireTMP.ElementAt(0)._debut = value;

                    // Pushes the end forward so that start stays before end, e.g. start 10:00 with
                    // end 09:30 gives end 10:01. At 23:59 no push is made, so the end never passes
                    // the last minute of the day.
                    if (value >= FinT1 && value < ValueFailHigh)
                    {
                        FinT1 = value.Add(new TimeSpan(0,1,0));
                    }
                }
                // Runs even when the value is unchanged, so setting the same start still pushes
                // the working list to the parent and notifies.
                ValiderCellModification();
                RaisePropertyChanged("DebutT1");
            }
        }
        #endregion

        #region FinT1 & IsTranche2Enable
        /// <summary>
        /// End of slot 1. It is checked against slot 1's start and, while slot 2 is active, also
        /// against slot 2's start.
        /// </summary>
        public TimeSpan FinT1
        {
            get { return _jourHoraireTMP.ElementAt(0)._fin; }
            set
            {
                if (_jourHoraireTMP.ElementAt(0)._fin != value)
                {
                    //  On test si la zone de temps est enable: la Tranche2 est active
                    //  donc il faut seuleemrnt modifier la borne 23H59 sinon on ajuste 
                    //  le debutT2 a FINT1 + 1min
                    if (IsTranche2Enable == false)
                    {
                        _jourHoraireTMP.ElementAt(0)._fin = value;

                        // Pulls the start back one minute; the test against 00:00 keeps the
                        // subtraction from going below midnight, e.g. end 08:00 with start 08:15
                        // gives start 07:59.
                        if (value <= DebutT1 && value > ValueFailLow)
                        {
                            DebutT1 = value.Subtract(new TimeSpan(0,1,0));
                        }
                        RaisePropertyChanged("FinT1");
                    }
                    else
                    {
                        //  Le fin de tranche 1 ne doit pas depasser 23H50
                        if (value < new TimeSpan(23, 50, 0))
                        {
                            // With slot 2 active, an end of 23:50 or later is dropped without
                            // notification, so the working list keeps the old end.
                            _jourHoraireTMP.ElementAt(0)._fin = value;

                            if (value <= DebutT1 && value > ValueFailLow)
                            {
                                DebutT1 = value.Subtract(new TimeSpan(0, 1, 0));
                            }
                            if (value >= DebutT2)
                            {
                                // The chain ends: DebutT2 becomes end + 1 minute, and its own
                                // check against FinT1 then fails, so it does not call back here.
                                DebutT2 = value.Add(new TimeSpan(0, 1, 0));
                            }
                            RaisePropertyChanged("FinT1");
                        }
                    }
                }
                // Called whether or not the new end was accepted.
                ValiderCellModification();
            }
        }

        /// <summary>
        /// Activity flag of slot 2. It decides whether FinT1 is capped below 23:50 and whether
        /// FinT1 pushes DebutT2.
        /// </summary>
        public bool IsTranche2Enable
        {
            get { return _jourHoraireTMP.ElementAt(1)._isEnable; }
            set
            {
                if (value != _jourHoraireTMP.ElementAt(1)._isEnable)
                {
                    _jourHoraireTMP.ElementAt(1)._isEnable = value;

                    ValiderCellModification();
                    RaisePropertyChanged("IsTranche2Enable");
                }
            }
        }
        #endregion

        #region DebutT2
        /// <summary>
        /// Start of slot 2. It can move both the previous end and its own end. For example, with
        /// FinT1 09:00 and DebutT1 08:30, setting 08:00 makes FinT1 07:59, and FinT1's setter then
        /// pulls DebutT1 to 07:58.
        /// </summary>
        public TimeSpan DebutT2
        {
            get { return _jourHoraireTMP.ElementAt(1)._debut; }
            set
            {
                if (_jourHoraireTMP.ElementAt(1)._debut != value)
                {
                    _jourHoraireTMP.ElementAt(1)._debut = value;

                    if (value <= FinT1 && value > ValueFailLow)
                    {
                        FinT1 = value.Subtract(new TimeSpan(0, 1, 0));
                    }
                    if (value >= FinT2 && value < ValueFailHigh)
                    {
                        FinT2 = value.Add(new TimeSpan(0, 1, 0));
                    }
                    ValiderCellModification();
                    RaisePropertyChanged("DebutT2");
                }
            }
        }
        #endregion

        #region FinT2 & IsTranche3Enable
        /// <summary>
        /// End of slot 2, mirroring FinT1 with slot 3 as the next neighbour.
        /// </summary>
        public TimeSpan FinT2
        {
            get { return _jourHoraireTMP.ElementAt(1)._fin; }
            set
            {
                if (_jourHoraireTMP.ElementAt(1)._fin != value)
                {
                    //  On test si la zone de temps est enable: la Tranche3 est active
                    //  donc il faut seuleemrnt modifier la borne 23H59 sinon on ajuste 
                    //  le debutT3 a FINT2 + 1min
                    if (IsTranche3Enable == false)
                    {
                        _jourHoraireTMP.ElementAt(1)._fin = value;

                        if (value <= DebutT2 && value > ValueFailLow)
                        {
                            DebutT2 = value.Subtract(new TimeSpan(0, 1, 0));
                        }
                        ValiderCellModification();
                        RaisePropertyChanged("FinT2");
                    }
                    else
                    {
                        //  Le fin de tranche 2 ne doit pas depasser 23H50
                        if (value < new TimeSpan(23, 50, 0))
                        {
                            _jourHoraireTMP.ElementAt(1)._fin = value;

                            if (value <= DebutT2 && value > ValueFailLow)
                            {
                                DebutT2 = value.Subtract(new TimeSpan(0, 1, 0));
                            }
                            if (value >= DebutT3)
                            {
                                DebutT3 = value.Add(new TimeSpan(0, 1, 0));
                            }
                            ValiderCellModification();
                            RaisePropertyChanged("FinT2");
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Activity flag of slot 3. It controls FinT2's 23:50 cap and its push of DebutT3.
        /// </summary>
        public bool IsTranche3Enable
        {
            get { return _jourHoraireTMP.ElementAt(2)._isEnable; }
            set
            {
                if (value != _jourHoraireTMP.ElementAt(2)._isEnable)
                {
                    _jourHoraireTMP.ElementAt(2)._isEnable = value;

                    ValiderCellModification();
                    RaisePropertyChanged("IsTranche3Enable");
                }
            }
        }
        #endregion

        #region DebutT3
        /// <summary>
        /// Start of slot 3; it adjusts FinT2 backwards and FinT3 forwards by one minute as needed.
        /// </summary>
        public TimeSpan DebutT3
        {
            get { return _jourHoraireTMP.ElementAt(2)._debut; }
            set
            {
                if (_jourHoraireTMP.ElementAt(2)._debut != value)
                {
                    _jourHoraireTMP.ElementAt(2)._debut = value;

                    if (value <= FinT2 && value > ValueFailLow)
                    {
                        FinT2 = value.Subtract(new TimeSpan(0, 1, 0));
                    }
                    if (value >= FinT3 && value < ValueFailHigh)
                    {
                        FinT3 = value.Add(new TimeSpan(0, 1, 0));
                    }
                    ValiderCellModification();
                    RaisePropertyChanged("DebutT3");
                }
            }
        }
        #endregion

        #region FinT3 & IsTranche4Enable
        /// <summary>
        /// End of slot 3, mirroring FinT1 with slot 4 as the next neighbour.
        /// </summary>
        public TimeSpan FinT3
        {
            get { return _jourHoraireTMP.ElementAt(2)._fin; }
            set
            {
                if (_jourHoraireTMP.ElementAt(2)._fin != value)
                {
                    //  On test si la zone de temps est enable: la Tranche4 est active
                    //  donc il faut seuleemrnt modifier la borne 23H59 sinon on ajuste 
                    //  le debutT4 a FINT3 + 1min
                    if (IsTranche4Enable == false)
                    {
                        _jourHoraireTMP.ElementAt(2)._fin = value;

                        if (value <= DebutT3 && value > ValueFailLow)
                        {
                            DebutT3 = value.Subtract(new TimeSpan(0, 1, 0));
                        }
                        ValiderCellModification();
                        RaisePropertyChanged("FinT3");
                    }
                    else
                    {
                        //  Le fin de tranche 3 ne doit pas depasser 23H50
                        if (value < new TimeSpan(23, 50, 0))
                        {
                            _jourHoraireTMP.ElementAt(2)._fin = value;

                            if (value <= DebutT3 && value > ValueFailLow)
                            {
                                DebutT3 = value.Subtract(new TimeSpan(0, 1, 0));
                            }
                            if (value >= DebutT4)
                            {
                                DebutT4 = value.Add(new TimeSpan(0, 1, 0));
                            }
                            ValiderCellModification();
                            RaisePropertyChanged("FinT3");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Activity flag of slot 4. It controls FinT3's cap and its push of DebutT4.
        /// </summary>
        public bool IsTranche4Enable
        {
            get { return _jourHoraireTMP.ElementAt(3)._isEnable; }
            set
            {
                if (value != _jourHoraireTMP.ElementAt(3)._isEnable)
                {
                    _jourHoraireTMP.ElementAt(3)._isEnable = value;

                    ValiderCellModification();
                    RaisePropertyChanged("IsTranche4Enable");
                }
            }
        }
        #endregion

        #region DebutT4
        /// <summary>
        /// Start of the last slot. Unlike the other starts, pulling FinT3 back also requires the
        /// value to be below 23:59.
        /// </summary>
        public TimeSpan DebutT4
        {
            get { return _jourHoraireTMP.ElementAt(3)._debut; }
            set
            {
                if (_jourHoraireTMP.ElementAt(3)._debut != value)
                {
                    _jourHoraireTMP.ElementAt(3)._debut = value;

                    if (value <= FinT3 && value > ValueFailLow && value < ValueFailHigh)
                    {
                        FinT3 = value.Subtract(new TimeSpan(0, 1, 0));
                    }
                    if (value >= FinT4 && value < ValueFailHigh)
                    {
                        FinT4 = value.Add(new TimeSpan(0, 1, 0));
                    }
                    ValiderCellModification();
                    RaisePropertyChanged("DebutT4");
                }
            }
        }
        #endregion

        #region FinT4
        /// <summary>
        /// End of the last slot. It has no following neighbour, so no 23:50 cap applies; it can
        /// only pull DebutT4 back.
        /// </summary>
        public TimeSpan FinT4
        {
            get { return _jourHoraireTMP.ElementAt(3)._fin; }
            set
            {
                if (_jourHoraireTMP.ElementAt(3)._fin != value)
                {
                    _jourHoraireTMP.ElementAt(3)._fin = value;

                    if (value <= DebutT4 && value > ValueFailLow)
                    {
                        DebutT4 = value.Subtract(new TimeSpan(0, 1, 0));
                    }
                    ValiderCellModification();
                    RaisePropertyChanged("FinT4");
                }
            }
        }
        #endregion



        #endregion


        /// <summary>
        /// Bounds of the one-minute adjustments. They are field initializers, so they are already
        /// set before the constructor body calls the setters.
        /// </summary>
        public TimeSpan ValueFailLow = new TimeSpan(0, 0, 0);
        public TimeSpan ValueFailHigh = new TimeSpan(23, 59, 0);

        /// <summary>
        /// The day passed in must already hold its list (_jour) and its name (_nomJour).
        /// </summary>
        public FormConfigTranchesHoraireVwMdl(INavigation nav, MyPlageHoraireShowTabVwMdl jourHoraire)            
        {
            _navigation = nav;
            _jourHoraireVwMdl = jourHoraire;

            _jourHoraireOrigine = jourHoraire._jour;
            // From here on, edits go to the returned list, not to the parent's _jour.
            _jourHoraireTMP = Model.Constantes.FuncStatic.Clone(jourHoraire._jour);

            //
            //  On initialise la premiere tranche horaire
            //
            _jourHoraireTMP.ElementAt(0)._isEnable = true;

            //
            //  Titre de la cell jour
            //
            TitreCell = jourHoraire._nomJour;

            //
            //  Recuperation des horaires
            //
            DebutT1 = jourHoraire._jour.ElementAt(0)._debut;
            // Values pass through the setters in slot order, start before end, so any value that
            // differs from the working list is written there and may trigger the one-minute
            // adjustments. DebutT1 alone also pushes the working list to the parent during
            // construction.
            FinT1 = jourHoraire._jour.ElementAt(0)._fin;

            DebutT2 = jourHoraire._jour.ElementAt(1)._debut;
            FinT2 = jourHoraire._jour.ElementAt(1)._fin;

            DebutT3 = jourHoraire._jour.ElementAt(2)._debut;
            FinT3 = jourHoraire._jour.ElementAt(2)._fin;

            DebutT4 = jourHoraire._jour.ElementAt(3)._debut;
            FinT4 = jourHoraire._jour.ElementAt(3)._fin;

            
            //
            //  Boutons de validation modification
            //
            ValidCommand = new Command (async () => await ValiderModification ());
            // Both commands run their async task from a Command, so the caller does not wait for
            // the navigation.
            CancelCommand = new Command(async () => await CancelModification());
        }

        
        #region Valider Modification Command
        public ICommand ValidCommand { private set; get; }
        /// <summary>
        /// Hands the working list to the parent, then removes this page from the navigation stack.
        /// </summary>
        public async Task ValiderModification()
        {            
            _jourHoraireVwMdl.setData(_jourHoraireTMP);           
            await _navigation.PopAsync();
        }

        /// <summary>
        /// Live update used by the setters, without leaving the page.
        /// </summary>
        public void ValiderCellModification()
        {
            _jourHoraireVwMdl.setData(_jourHoraireTMP);
        }
        #endregion

        #region  Cancel Modification Command
        public ICommand CancelCommand { private set; get; }
        /// <summary>
        /// Gives the parent the reference kept at construction and pops the page. Any exception,
        /// including one from PopAsync, is caught and ignored.
        /// </summary>
        public async Task CancelModification()
        {
            try
            {
                _jourHoraireVwMdl.setData(_jourHoraireOrigine);
                await _navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// show an error
        /// </summary>
       public void errorPickTime()
        {
            // Shows a French alert saying that the end time must be later than the start time.
            Application.Current.MainPage.DisplayAlert("ERROR", "Le temps de fin doit être supérieur au temps de début !", "OK");            
        }



        #endregion
    }
}
