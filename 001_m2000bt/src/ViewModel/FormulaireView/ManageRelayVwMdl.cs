/*
 * Edits which channel and badge bits are assigned to one of two relays, using configuration shared
 * through static SimpleVwMdl fields. The constructor picks relay 1 or 2, reads that relay's byte
 * and splits it into six bindable flags by bit mask; it also shows the badge and channel sections
 * according to the group's identifier type. After the view toggles the flags, cleanUp packs them
 * back into a byte, stores it for the selected relay and announces the close over MessagingCenter.
 * Nothing is written back until cleanUp runs.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using m2000bt.Model.Constantes;
using m2000bt.ViewModel._Base;

namespace m2000bt.ViewModel.FormulaireView
{
    public class ManageRelayVwMdl : BaseConfCentralVwMdl
    {
        public byte noRelais;
        public EventHandler modeViewHandler;

		//******************** BOUTON COMMANDE ********************//
		public ICommand ValidCommand { get; private set; }

		//******************** PROPRIETE LIE BIND ********************//
		bool _isChannel1Enable { get; set; }
		public bool IsChannel1Enable
		{
			get { return _isChannel1Enable; }
			set { _isChannel1Enable = value; RaisePropertyChanged("IsChannel1Enable"); }
		}
		bool _isChannel2Enable { get; set; }
		public bool IsChannel2Enable
		{
			get { return _isChannel2Enable; }
			set { _isChannel2Enable = value; RaisePropertyChanged("IsChannel2Enable"); }
		}
		bool _isChannel3Enable { get; set; }
		public bool IsChannel3Enable
		{
			get { return _isChannel3Enable; }
			set { _isChannel3Enable = value; RaisePropertyChanged("IsChannel3Enable"); }
		}
		bool _isChannel4Enable { get; set; }
		public bool IsChannel4Enable
		{
			get { return _isChannel4Enable; }
			set { _isChannel4Enable = value; RaisePropertyChanged("IsChannel4Enable"); }
		}
		bool _isBadge1Enable { get; set; }
		public bool IsBadge1Enable
		{
			get { return _isBadge1Enable; }
			set { _isBadge1Enable = value; RaisePropertyChanged("IsBadge1Enable"); }
		}
		bool _isBadge2Enable { get; set; }
		public bool IsBadge2Enable
		{
			get { return _isBadge2Enable; }
			set { _isBadge2Enable = value; RaisePropertyChanged("IsBadge2Enable"); }
		}
		bool _isButtonValidVisible { get; set; }
		public bool IsButtonValidVisible
        {
			get { return _isButtonValidVisible; }
			set { _isButtonValidVisible = value; RaisePropertyChanged("IsButtonValidVisible"); }
		}
		bool _isFormulaireEnable { get; set; }
		/// <summary>
		/// Besides notifying the binding, every assignment sends the new value over MessagingCenter
		/// to subscribers of that message; the constructor's assignment sends true once.
		/// </summary>
		public bool IsFormulaireEnable
		{
			get { return _isFormulaireEnable; }
			set { _isFormulaireEnable = value; RaisePropertyChanged("IsFormulaireEnable"); MessagingCenter.Send<object, bool>(this, "FormConfigPlageHoraireFormEnableStatusCMD", IsFormulaireEnable);}
        }
		bool _isBadgeEnable { get; set; }
		public bool IsBadgeEnable
		{
			get { return _isBadgeEnable; }
			set { _isBadgeEnable = value; RaisePropertyChanged("IsBadgeEnable"); }
		}
		bool _isChannelEnable { get; set; }
		public bool IsChannelEnable
		{
			get { return _isChannelEnable; }
			set { _isChannelEnable = value; RaisePropertyChanged("IsChannelEnable"); }
		}

        public ManageRelayVwMdl(INavigation nav, byte numRelaySelected)
        {
            _navigation = nav;


            
			IsFormulaireEnable = true;

            // Zero selects relay 1 and any other value selects relay 2; the choice is kept in a
            // shared static so cleanUp writes back to the same relay.
            if (numRelaySelected == 0)
            {
                SimpleVwMdl.canalRelais2Selected = false;
            }
            else
            {
                SimpleVwMdl.canalRelais2Selected = true;
            }
            


			int canal = SimpleVwMdl.canalRelais1;
			if(SimpleVwMdl.canalRelais2Selected) {
				canal = SimpleVwMdl.canalRelais2;
			}

            // Each mask tests one bit of the relay byte; a byte with only the CHANNEL2MASK and
            // BADGE1MASK bits set yields Channel2 and Badge1 true and the other four false.
            int mask = CHANNEL1MASK;

			if ((canal & mask) != 0)
			{
				_isChannel1Enable = true;
			}
			else
			{
				_isChannel1Enable = false;
			}
			mask = CHANNEL2MASK;
			if ((canal & mask) != 0)
			{
				_isChannel2Enable = true;
			}
			else
			{
				_isChannel2Enable = false;
			}
			mask = CHANNEL3MASK;
			if ((canal & mask) != 0)
			{
				_isChannel3Enable = true;
			}
			else
			{
				_isChannel3Enable = false;
			}
			mask = CHANNEL4MASK;
			if ((canal & mask) != 0)
			{
				_isChannel4Enable = true;
			}
			else
			{
				_isChannel4Enable = false;
			}
			mask = BADGE1MASK;
			if ((canal & mask) != 0)
			{
				_isBadge1Enable = true;
			}
			else
			{
				_isBadge1Enable = false;
			}
			mask = BADGE2MASK;
			if ((canal & mask) != 0)
			{
				_isBadge2Enable = true;
			}
			else
			{
				_isBadge2Enable = false;
			}
			// These flags are only set to true here, so they keep their default false for other
			// identifier types; BADGE_EMETTEUR enables both sections.
			if (SimpleVwMdl.groupTempSave._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.BADGE || SimpleVwMdl.groupTempSave._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.BADGE_EMETTEUR)
			{
				IsBadgeEnable = true;
			}
			if (SimpleVwMdl.groupTempSave._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.EMETTEUR || SimpleVwMdl.groupTempSave._typeIdentifiant == ConfGroup_Cst.E_TypeIdentifiant.BADGE_EMETTEUR)
			{
				IsChannelEnable = true;
			}

        }
        /// <summary>
        /// Rebuilds the relay byte from the six flags starting at zero, so any bit outside the six
        /// masks is cleared in the stored value.
        /// </summary>
        public void cleanUp()
        {
            byte newSelectionRelay = 0;

			if (_isChannel1Enable)
			{
				newSelectionRelay |= CHANNEL1MASK;
			}
			if (_isChannel2Enable)
			{
				newSelectionRelay |= CHANNEL2MASK;
			}
			if (_isChannel3Enable)
			{
				newSelectionRelay |= CHANNEL3MASK;
			}
			if (_isChannel4Enable)
			{
				newSelectionRelay |= CHANNEL4MASK;
			}
			if (_isBadge1Enable)
			{
				newSelectionRelay |= BADGE1MASK;
			}
			if (_isBadge2Enable)
			{
				newSelectionRelay |= BADGE2MASK;
			}

            if (SimpleVwMdl.canalRelais2Selected)
            {
                SimpleVwMdl.canalRelais2 = newSelectionRelay;
            }
            else
            {
                SimpleVwMdl.canalRelais1 = newSelectionRelay;
            }
            


            // Sent after the static field is updated, so a subscriber to this message reads the
            // new selection.
            MessagingCenter.Send(this, "ManageRelayEcranFerme", true);

        }
    }
}
