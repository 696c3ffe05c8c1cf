/*
 * Edits the settings of four relays on a working list, _confRelais, which the constructor fills
 * from the current configuration's relay entries through Clone. Each relay property reads and
 * writes one entry of that list, raises a property change and calls activate_valid_command. That
 * method compares all four entries field by field with SimpleVwMdl.RelaisConf and broadcasts
 * whether a save should be offered. Other components drive the form through three subscribed
 * messages: enabling it, asking for the working list, and changing the central's mode, which
 * reloads every relay field from _currConfig. cleanUp removes those subscriptions.
 */
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.ViewModel._Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace m2000bt.ViewModel.FormulaireView
{
    /// <summary>
    /// The digit in each property name (1 to 4) maps to index 0 to 3 of _confRelais.
    /// </summary>
    public class FormConfigRelayVwMdl : _Base.BaseConfCentralVwMdl
    {
        /// <summary>
        /// The ModeCentrale setter invokes this handler without a null check and before the relay
        /// fields are reloaded, so a handler must be attached before the mode is first set.
        /// </summary>
        public System.EventHandler ModeCentraleValueChanged { get; set; }
        /// <summary>
        /// Backing field for ListPlagesHorairesDisponibles; writing it directly skips the property
        /// notification and the save check.
        /// </summary>
        public List<String> _listPlagesHorairesDisponibles;
        private Model.Constantes.ConfCentrale_Cst.E_ModeM2000 _modeCentrale
        {
            get;
            set;
        }
        /// <summary>
        /// Setting the mode, even to its current value, fires ModeCentraleValueChanged and then
        /// OnModeValueChanged. That reload overwrites any pending relay edits with the values in
        /// _currConfig.
        /// </summary>
        public Model.Constantes.ConfCentrale_Cst.E_ModeM2000 ModeCentrale
        {
            get { return _modeCentrale; }
            set
            {
                _modeCentrale = value;
                ModeCentraleValueChanged(this, new EventArgs());
                OnModeValueChanged();
            }
        }


        /// <summary>
        /// The mode, tempo, conditional-input and enable setters always notify and revalidate, even
        /// when the new value equals the old one.
        /// </summary>
        public String ModeRelai1 { get { return _confRelais.ElementAt(0).ModeString; } set { _confRelais.ElementAt(0).ModeString = value; RaisePropertyChanged("ModeRelai1"); activate_valid_command(); } }
        public TimeSpan TempoRelai1 { get { return _confRelais.ElementAt(0)._tempoRelais; } set { _confRelais.ElementAt(0)._tempoRelais = value; RaisePropertyChanged("TempoRelai1"); activate_valid_command(); } }
        public bool IsConditionnalInput1Enable { get { return _confRelais.ElementAt(0)._isConditionnalInputEnable; } set { _confRelais.ElementAt(0)._isConditionnalInputEnable = value; RaisePropertyChanged("IsConditionnalInput1Enable"); activate_valid_command(); } }
        public bool IsRelais1Enable { get { return _confRelais.ElementAt(0)._isRelaiEnable; } set { _confRelais.ElementAt(0)._isRelaiEnable = value; RaisePropertyChanged("IsRelais1Enable"); activate_valid_command(); } }
        /// <summary>
        /// For relays 1 and 4, the time-slot selections notify and revalidate only when the byte
        /// actually changes.
        /// </summary>
        public byte NumPlageHoraireOuvertureForceRelais1Selected { get { return _confRelais.ElementAt(0)._numPlgHorOuvertureForcee; } set { if (_confRelais.ElementAt(0)._numPlgHorOuvertureForcee != value) { _confRelais.ElementAt(0)._numPlgHorOuvertureForcee = value; RaisePropertyChanged("NumPlageHoraireOuvertureForceRelais1Selected"); activate_valid_command(); } } }
        public byte NumPlageHoraireOuvertureNormaleRelais1Selected { get { return _confRelais.ElementAt(0)._numPlgHorGestionNormale; } set { if (_confRelais.ElementAt(0)._numPlgHorGestionNormale != value) { _confRelais.ElementAt(0)._numPlgHorGestionNormale = value; RaisePropertyChanged("NumPlageHoraireOuvertureNormaleRelais1Selected"); activate_valid_command(); } } }


        public String ModeRelai2 { get { return _confRelais.ElementAt(1).ModeString; } set { _confRelais.ElementAt(1).ModeString = value; RaisePropertyChanged("ModeRelai2"); activate_valid_command(); } }
        public TimeSpan TempoRelai2 { get { return _confRelais.ElementAt(1)._tempoRelais; } set { _confRelais.ElementAt(1)._tempoRelais = value; RaisePropertyChanged("TempoRelai2"); activate_valid_command(); } }
        public bool IsConditionnalInput2Enable { get { return _confRelais.ElementAt(1)._isConditionnalInputEnable; } set { _confRelais.ElementAt(1)._isConditionnalInputEnable = value; RaisePropertyChanged("IsConditionnalInput2Enable"); activate_valid_command(); } }
        public bool IsRelais2Enable { get { return _confRelais.ElementAt(1)._isRelaiEnable; } set { _confRelais.ElementAt(1)._isRelaiEnable = value; RaisePropertyChanged("IsRelais2Enable"); activate_valid_command(); } }
        /// <summary>
        /// For relays 2 and 3, the equality test guards only the store; notification and
        /// revalidation run on every assignment.
        /// </summary>
        public byte NumPlageHoraireOuvertureForceRelais2Selected { get { return _confRelais.ElementAt(1)._numPlgHorOuvertureForcee; } set { if (_confRelais.ElementAt(1)._numPlgHorOuvertureForcee != value) { _confRelais.ElementAt(1)._numPlgHorOuvertureForcee = value; } RaisePropertyChanged("NumPlageHoraireOuvertureForceRelais2Selected"); activate_valid_command(); } }
        public byte NumPlageHoraireOuvertureNormaleRelais2Selected { get { return _confRelais.ElementAt(1)._numPlgHorGestionNormale; } set { if (_confRelais.ElementAt(1)._numPlgHorGestionNormale != value) { _confRelais.ElementAt(1)._numPlgHorGestionNormale = value; } RaisePropertyChanged("NumPlageHoraireOuvertureNormaleRelais2Selected"); activate_valid_command(); } }


        public String ModeRelai3 { get { return _confRelais.ElementAt(2).ModeString; } set { _confRelais.ElementAt(2).ModeString = value; RaisePropertyChanged("ModeRelai3"); activate_valid_command(); } }
        public TimeSpan TempoRelai3 { get { return _confRelais.ElementAt(2)._tempoRelais; } set { _confRelais.ElementAt(2)._tempoRelais = value; RaisePropertyChanged("TempoRelai3"); activate_valid_command(); } }
        public bool IsConditionnalInput3Enable { get { return _confRelais.ElementAt(2)._isConditionnalInputEnable; } set { _confRelais.ElementAt(2)._isConditionnalInputEnable = value; RaisePropertyChanged("IsConditionnalInput3Enable"); activate_valid_command(); } }
        public bool IsRelais3Enable { get { return _confRelais.ElementAt(2)._isRelaiEnable; } set { _confRelais.ElementAt(2)._isRelaiEnable = value; RaisePropertyChanged("IsRelais3Enable"); activate_valid_command(); } }
        public byte NumPlageHoraireOuvertureForceRelais3Selected { get { return _confRelais.ElementAt(2)._numPlgHorOuvertureForcee; } set { if (_confRelais.ElementAt(2)._numPlgHorOuvertureForcee != value) { _confRelais.ElementAt(2)._numPlgHorOuvertureForcee = value; } RaisePropertyChanged("NumPlageHoraireOuvertureForceRelais3Selected"); activate_valid_command(); } }
        public byte NumPlageHoraireOuvertureNormaleRelais3Selected { get { return _confRelais.ElementAt(2)._numPlgHorGestionNormale; } set { if (_confRelais.ElementAt(2)._numPlgHorGestionNormale != value) { _confRelais.ElementAt(2)._numPlgHorGestionNormale = value; } RaisePropertyChanged("NumPlageHoraireOuvertureNormaleRelais3Selected"); activate_valid_command(); } }


        public String ModeRelai4 { get { return _confRelais.ElementAt(3).ModeString; } set { _confRelais.ElementAt(3).ModeString = value; RaisePropertyChanged("ModeRelai4"); activate_valid_command(); } }
        public TimeSpan TempoRelai4 { get { return _confRelais.ElementAt(3)._tempoRelais; } set { _confRelais.ElementAt(3)._tempoRelais = value; RaisePropertyChanged("TempoRelai4"); activate_valid_command(); } }
        public bool IsConditionnalInput4Enable { get { return _confRelais.ElementAt(3)._isConditionnalInputEnable; } set { _confRelais.ElementAt(3)._isConditionnalInputEnable = value; RaisePropertyChanged("IsConditionnalInput4Enable"); activate_valid_command(); } }
        public bool IsRelais4Enable { get { return _confRelais.ElementAt(3)._isRelaiEnable; } set { _confRelais.ElementAt(3)._isRelaiEnable = value; RaisePropertyChanged("IsRelais4Enable"); activate_valid_command(); } }
        public byte NumPlageHoraireOuvertureForceRelais4Selected { get { return _confRelais.ElementAt(3)._numPlgHorOuvertureForcee; } set { if (_confRelais.ElementAt(3)._numPlgHorOuvertureForcee != value) { _confRelais.ElementAt(3)._numPlgHorOuvertureForcee = value; } RaisePropertyChanged("NumPlageHoraireOuvertureForceRelais4Selected"); activate_valid_command(); } }
        public byte NumPlageHoraireOuvertureNormaleRelais4Selected { get { return _confRelais.ElementAt(3)._numPlgHorGestionNormale; } set { if (_confRelais.ElementAt(3)._numPlgHorGestionNormale != value) { _confRelais.ElementAt(3)._numPlgHorGestionNormale = value; RaisePropertyChanged("NumPlageHoraireOuvertureNormaleRelais4Selected"); activate_valid_command(); } } }


        /// <summary>
        /// The setter compares list references, so assigning a newly built list always notifies and
        /// revalidates, even when its contents match the old list.
        /// </summary>
        public List<String> ListPlagesHorairesDisponibles
        {
            get { return _listPlagesHorairesDisponibles; }
            set
            {
                if (value != _listPlagesHorairesDisponibles)
                {
                    _listPlagesHorairesDisponibles = value;
                    RaisePropertyChanged("ListPlagesHorairesDisponibles");
                    activate_valid_command();
                }
            }
        }




        private bool _isFormulaireEnable { get; set; }
        /// <summary>
        /// Driven by the FormConfigRelayFormEnableStatusCMD message; assigning the current value
        /// does nothing.
        /// </summary>
        public bool IsFormulaireEnable
        {
            get { return _isFormulaireEnable; }
            set { if (_isFormulaireEnable != value) { _isFormulaireEnable = value; RaisePropertyChanged("IsFormulaireEnable"); activate_valid_command(); } }
        }


        private void print_debug(int ntemp)
        {
            _confRelais.ElementAt(ntemp);
        }


        /// <summary>
        /// Scans all four relays and six fields with no early exit, and sets isChangeToApply on any
        /// difference from SimpleVwMdl.RelaisConf. For example, if only TempoRelai3 went from
        /// 00:00:05 to 00:00:10, the check at i = 2 sets the flag and true is sent. Restoring
        /// 00:00:05 makes the next call send false. The message goes out on every call, not only
        /// when the result changes.
        /// </summary>
        public void activate_valid_command()
        {
            Boolean isChangeToApply = false;
            int i = 0;

            // Relies on both the working list and SimpleVwMdl.RelaisConf having entries at indices
            // 0 to 3.
            for (i = 0; i < 4; i++)
            {
                if (this._confRelais.ElementAt(i).ModeString != SimpleVwMdl.RelaisConf.ElementAt(i).ModeString) { isChangeToApply = true; }


                if (this._confRelais.ElementAt(i)._numPlgHorOuvertureForcee != SimpleVwMdl.RelaisConf.ElementAt(i)._numPlgHorOuvertureForcee) { isChangeToApply = true; }
                if (this._confRelais.ElementAt(i)._numPlgHorGestionNormale != SimpleVwMdl.RelaisConf.ElementAt(i)._numPlgHorGestionNormale) { isChangeToApply = true; }

                if (this._confRelais.ElementAt(i)._isRelaiEnable != SimpleVwMdl.RelaisConf.ElementAt(i)._isRelaiEnable) { isChangeToApply = true; }
                if (this._confRelais.ElementAt(i)._isConditionnalInputEnable != SimpleVwMdl.RelaisConf.ElementAt(i)._isConditionnalInputEnable) { isChangeToApply = true; }
                if (this._confRelais.ElementAt(i)._tempoRelais != SimpleVwMdl.RelaisConf.ElementAt(i)._tempoRelais) { isChangeToApply = true; }
            }

            if (isChangeToApply)
            {
                MessagingCenter.Send(this as object, "FormConfigRelayActiveSave", true);
            }
            else
            {
                MessagingCenter.Send(this as object, "FormConfigRelayActiveSave", false);
            }
        }




        /// <summary>
        /// This list is the form's working state. It is filled with four entries in the constructor
        /// and sent out as-is in reply to FormConfigRelayDataCMD, so the receiver gets this same
        /// list object.
        /// </summary>
        public Model.ObjetModifie.MList<Model.Data.ConfigurationCentrale.ConfRelais> _confRelais = new Model.ObjetModifie.MList<Model.Data.ConfigurationCentrale.ConfRelais>();


        public FormConfigRelayVwMdl()
        {
            //create confRelais copy

            for (byte i = 0; i < 4; i++)
            {
                // The placeholder gives index i an entry, which ReplaceAt then overwrites with the
                // clone of the current configuration's relay i.
                _confRelais.Add(new Model.Data.ConfigurationCentrale.ConfRelais());
                _confRelais.ReplaceAt(i, _currConfig._relais._confRelais.ElementAt(i).Clone());
            }
            // Must follow the loop, because assigning ListPlagesHorairesDisponibles calls
            // activate_valid_command, which reads entries 0 to 3 of _confRelais.
            SetListPlageHoraire();





            // MessagingCenter keys each subscription by this instance, the message name and the
            // type arguments, so cleanUp has to unsubscribe with identical type arguments.
            MessagingCenter.Subscribe<object, Boolean>(this, "FormConfigRelayFormEnableStatusCMD", (sender, arg) =>
            {
                this.IsFormulaireEnable = arg;
            });

            MessagingCenter.Subscribe<object>(this, "FormConfigRelayDataCMD", (sender) =>
            {
                // The reply is typed with this class as the sender, so listeners for
                // FormConfigRelayDataRESULT must subscribe with FormConfigRelayVwMdl as the sender
                // type.
                MessagingCenter.Send<FormConfigRelayVwMdl, Model.ObjetModifie.MList<Model.Data.ConfigurationCentrale.ConfRelais>>(this, "FormConfigRelayDataRESULT", _confRelais);
            });


            // Going through the ModeCentrale setter fires the event and reloads every relay field
            // from _currConfig.
            MessagingCenter.Subscribe<object, Model.Constantes.ConfCentrale_Cst.E_ModeM2000>(this, "ModeCentraleCMD", (sender, arg) =>
            {
                this.ModeCentrale = arg;
            });
        }

        /// <summary>
        /// Each Unsubscribe repeats the type arguments of its Subscribe in the constructor. A
        /// mismatch would leave that subscription registered, and its handler would keep running on
        /// this instance.
        /// </summary>
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<object>(this, "FormConfigRelayDataCMD");
            MessagingCenter.Unsubscribe<object, Boolean>(this, "FormConfigRelayFormEnableStatusCMD");
            MessagingCenter.Unsubscribe<object, Model.Constantes.ConfCentrale_Cst.E_ModeM2000>(this, "ModeCentraleCMD");
        }


        /// <summary>
        /// Builds the time-slot choices in a fixed order: ChoixPlageHoraireFixeString[1] first,
        /// then the names of enabled slots from _currConfig in list order, then
        /// ChoixPlageHoraireFixeString[0] last. For example, three slots with the second disabled
        /// give four items: fixed entry 1, the first slot's name, the third slot's name and fixed
        /// entry 0. Because disabled slots are skipped, an item's position need not match the
        /// slot's position in _plageHorairesList.
        /// </summary>
        public void SetListPlageHoraire()
        {
            List<String> items = new List<string>();

            items.Add(Model.FicLangue.ChoixPlageHoraireFixeString[1]);
            foreach (Model.Data.ConfPlagesHoraires.PlageHoraire plg in _currConfig._plageHorairesList)
            {
                if (plg._isEnable)
                {
                    items.Add(plg._nom);
                }
            }
            items.Add(Model.FicLangue.ChoixPlageHoraireFixeString[0]);

            // Assigning through the setter notifies the view and recomputes the save state.
            ListPlagesHorairesDisponibles = items;
        }



        /// <summary>
        /// Overwrites every working field through the public setters, taking values from
        /// _currConfig rather than SimpleVwMdl.RelaisConf. Each assignment raises its property
        /// change, and most also re-run activate_valid_command, so the last comparison decides the
        /// save state that is broadcast.
        /// </summary>
        public void OnModeValueChanged()
        {
            // The time-slot selections for relays 1 and 4 notify only if the value differs, while
            // those for relays 2 and 3 notify on every assignment.
            NumPlageHoraireOuvertureNormaleRelais1Selected = _currConfig._relais._confRelais.ElementAt(0)._numPlgHorGestionNormale;
            NumPlageHoraireOuvertureNormaleRelais2Selected = _currConfig._relais._confRelais.ElementAt(1)._numPlgHorGestionNormale;
            NumPlageHoraireOuvertureNormaleRelais3Selected = _currConfig._relais._confRelais.ElementAt(2)._numPlgHorGestionNormale;
            NumPlageHoraireOuvertureNormaleRelais4Selected = _currConfig._relais._confRelais.ElementAt(3)._numPlgHorGestionNormale;

            NumPlageHoraireOuvertureForceRelais1Selected = _currConfig._relais._confRelais.ElementAt(0)._numPlgHorOuvertureForcee;
            NumPlageHoraireOuvertureForceRelais2Selected = _currConfig._relais._confRelais.ElementAt(1)._numPlgHorOuvertureForcee;
            NumPlageHoraireOuvertureForceRelais3Selected = _currConfig._relais._confRelais.ElementAt(2)._numPlgHorOuvertureForcee;
            NumPlageHoraireOuvertureForceRelais4Selected = _currConfig._relais._confRelais.ElementAt(3)._numPlgHorOuvertureForcee;

            IsRelais1Enable = _currConfig._relais._confRelais.ElementAt(0)._isRelaiEnable;
            IsRelais2Enable = _currConfig._relais._confRelais.ElementAt(1)._isRelaiEnable;
            IsRelais3Enable = _currConfig._relais._confRelais.ElementAt(2)._isRelaiEnable;
            IsRelais4Enable = _currConfig._relais._confRelais.ElementAt(3)._isRelaiEnable;

            ModeRelai1 = _currConfig._relais._confRelais.ElementAt(0).ModeString;
            ModeRelai2 = _currConfig._relais._confRelais.ElementAt(1).ModeString;
            ModeRelai3 = _currConfig._relais._confRelais.ElementAt(2).ModeString;
            ModeRelai4 = _currConfig._relais._confRelais.ElementAt(3).ModeString;

            TempoRelai1 = _currConfig._relais._confRelais.ElementAt(0)._tempoRelais;
            TempoRelai2 = _currConfig._relais._confRelais.ElementAt(1)._tempoRelais;
            TempoRelai3 = _currConfig._relais._confRelais.ElementAt(2)._tempoRelais;
            TempoRelai4 = _currConfig._relais._confRelais.ElementAt(3)._tempoRelais;

            IsConditionnalInput1Enable = _currConfig._relais._confRelais.ElementAt(0)._isConditionnalInputEnable;
            IsConditionnalInput2Enable = _currConfig._relais._confRelais.ElementAt(1)._isConditionnalInputEnable;
            IsConditionnalInput3Enable = _currConfig._relais._confRelais.ElementAt(2)._isConditionnalInputEnable;
            IsConditionnalInput4Enable = _currConfig._relais._confRelais.ElementAt(3)._isConditionnalInputEnable;


        }
    }




}
