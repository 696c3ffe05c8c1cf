/*
 * Edits one user session of the central configuration, including its name, its password and six
 * permission bits, and writes it to the device over BLE. The constructor loads session `usertmp`
 * into `tempedit`, and every property setter writes straight back into that object. `_currConfig`
 * changes only after the device answers without a NACK, in either validation or deletion. A
 * one-second timer arms `flagmonitorswitch`, so only later flag toggles set
 * `EditerValidCommandFlag`. `cleanUp` sends "ManageUserSessionShutDownCommand" so the session list
 * page can rebuild its rows.
 */
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.ViewModel._Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
	public class EditUtilisateurSessionVwMdl : BaseConfCentralVwMdl
	{
		public EventHandler modeViewHandler;
		public UserInfo _utilisateurFormulaire;
		/// <summary>
		/// Stays false until the constructor's timer fires, so the flag setters called during
		/// construction do not set `FocusOnFlag`.
		/// </summary>
		bool flagmonitorswitch;

		/// <summary>
		/// Working copy that the setters and commands act on; it is written into `_currConfig` only
		/// after the device acknowledges it.
		/// </summary>
		ConfSession tempedit = new ConfSession();
		public EditUtilisateurSessionVwMdl(INavigation nav, byte usertmp)
		{
			tempedit =	Model.Constantes.FuncStatic.Clone<ConfSession>(_currConfig._sessions._confSessions.ElementAt(usertmp));
			_navigation = nav;
			EditerValidCommandFlag = false;
			ValidCommand = new Command(async () => await ValiderEdition());
			SupprimerUserCommand = new Command(async () => await supprimerUser());
			// Session 0 keeps its name read-only; every other session can be renamed.
			if (usertmp == 0)
				usernomenable = false;
			else
				usernomenable = true;
			// These assignments go through the setters, so the loaded name and password are
			// truncated and formatted, then written back into `tempedit` before the user touches
			// anything.
			usernom = tempedit._nom;
			usermotdepasse = tempedit._motdepasse;
			// Each flag is a bit position across the 64 bits of `_conf1` and `_conf2`, decoded by
			// `checkflagstatus`.
			IsFlag1on = checkflagstatus(tempedit._conf1, tempedit._conf2, ConfSession_Cst.USERMANAGEMENTFLAG);
			IsFlag2on = checkflagstatus(tempedit._conf1, tempedit._conf2, ConfSession_Cst.BACKUPFLAG);
			IsFlag3on = checkflagstatus(tempedit._conf1, tempedit._conf2, ConfSession_Cst.BACKUPLOGFLAG);
			IsFlag4on = checkflagstatus(tempedit._conf1, tempedit._conf2, ConfSession_Cst.RELAYACTIVATIONFLAG);
			IsFlag5on = checkflagstatus(tempedit._conf1, tempedit._conf2, ConfSession_Cst.TIMESLOTMANAGEMENTFLAG);
			IsFlag6on = checkflagstatus(tempedit._conf1, tempedit._conf2, ConfSession_Cst.GROUPMANAGEMENTFLAG);
			// Returning false makes the timer fire only once.
			Device.StartTimer(TimeSpan.FromSeconds(1), () =>
			{
				flagmonitorswitch = true;
				return false;
			});
		}

		public void cleanUp()
		{
			// `GestionUsersPortableVwMdl` subscribes to this message and rebuilds its session
			// names from `_currConfig`.
			MessagingCenter.Send<EditUtilisateurSessionVwMdl>(this, "ManageUserSessionShutDownCommand");
		}

		public bool _isFocusOnFlag { get; private set; }
		public bool FocusOnFlag
		{
			set
			{
				// Only a true value arms validation; setting false never clears
				// `EditerValidCommandFlag`.
				_isFocusOnFlag = value;
				if (_isFocusOnFlag)
				{
					EditerValidCommandFlag = true;
				}
				RaisePropertyChanged("FocusOnFlag");
			}
			get
			{
				return _isFocusOnFlag;
			}
		}

		public string _isusermotdepasse { get; private set; }
		public string usermotdepasse
		{
			set
			{
				// An empty string is stored as it is; any other value is cut to
				// `MAX_LEN_MOTDEPASSE_SESSION` characters before `formatM2000nom` runs.
				if (value == "")
				{
					_isusermotdepasse = value;
				}
				else
				{
					if (value.Length > ConfSession_Cst.MAX_LEN_MOTDEPASSE_SESSION)
					{
						value = value.Substring(0, ConfSession_Cst.MAX_LEN_MOTDEPASSE_SESSION);
					}
					_isusermotdepasse = m2000bt.Model.FicLangue.formatM2000nom(value);
				}
				tempedit._motdepasse = _isusermotdepasse;
				RaisePropertyChanged("usermotdepasse");
			}
			get { return _isusermotdepasse; }
		}

		public string _isusernom { get; private set; }
		public string usernom
		{
			set
			{
				// Same rule as the password, with `MAX_LEN_NOM_SESSION` as the limit; the result
				// also goes into `tempedit._nom`.
				if (value == "")
				{
					_isusernom = value;
				}
				else
				{
					if (value.Length > ConfSession_Cst.MAX_LEN_NOM_SESSION)
					{
						value = value.Substring(0, ConfSession_Cst.MAX_LEN_NOM_SESSION);
					}
					_isusernom = m2000bt.Model.FicLangue.formatM2000nom(value);
				}
				tempedit._nom = _isusernom;
				RaisePropertyChanged("usernom");
			}
			get { return _isusernom; }
		}

		public bool _isusernomenable { get; private set; }
		public bool usernomenable
		{
			set
			{
				_isusernomenable = value;
				RaisePropertyChanged("usernomenable");
			}
			get { return _isusernomenable; }
		}


		public bool _isIsFlag1on { get; private set; }
		public bool IsFlag1on
		{
			set
			{
				_isIsFlag1on = value;
				// Every toggle updates the matching bit in `tempedit` at once, so validation sends
				// whatever the switches show at that moment.
				setflagstatus(tempedit, ConfSession_Cst.USERMANAGEMENTFLAG, _isIsFlag1on);
				if (flagmonitorswitch)
				{
					FocusOnFlag = true;
				}
				RaisePropertyChanged("IsFlag1on");
			}
			get { return _isIsFlag1on; }
		}

		public bool _isIsFlag2on { get; private set; }
		public bool IsFlag2on
		{
			set
			{
				_isIsFlag2on = value;
				setflagstatus(tempedit, ConfSession_Cst.BACKUPFLAG, _isIsFlag2on);
				if (flagmonitorswitch)
				{
					FocusOnFlag = true;
				}
				RaisePropertyChanged("IsFlag2on");
			}
			get { return _isIsFlag2on; }
		}

		public bool _isIsFlag3on { get; private set; }
		public bool IsFlag3on
		{
			set
			{
				_isIsFlag3on = value;
				setflagstatus(tempedit, ConfSession_Cst.BACKUPLOGFLAG, _isIsFlag3on);
				if (flagmonitorswitch)
				{
					FocusOnFlag = true;
				}
				RaisePropertyChanged("IsFlag3on");
			}
			get { return _isIsFlag3on; }
		}

		public bool _isIsFlag4on { get; private set; }
		public bool IsFlag4on
		{
			set
			{
				_isIsFlag4on = value;
				setflagstatus(tempedit, ConfSession_Cst.RELAYACTIVATIONFLAG, _isIsFlag4on);
				if (flagmonitorswitch)
				{
					FocusOnFlag = true;
				}
				RaisePropertyChanged("IsFlag4on");
			}
			get { return _isIsFlag4on; }
		}

		public bool _isIsFlag5on { get; private set; }
		public bool IsFlag5on
		{
			set
			{
				_isIsFlag5on = value;
				setflagstatus(tempedit, ConfSession_Cst.TIMESLOTMANAGEMENTFLAG, _isIsFlag5on);
				if (flagmonitorswitch)
				{
					FocusOnFlag = true;
				}
				RaisePropertyChanged("IsFlag5on");
			}
			get { return _isIsFlag5on; }
		}
		
		public bool _isIsFlag6on { get; private set; }
		public bool IsFlag6on
		{
			set
			{
				_isIsFlag6on = value;
				setflagstatus(tempedit, ConfSession_Cst.GROUPMANAGEMENTFLAG, _isIsFlag6on);
				if (flagmonitorswitch)
				{
					FocusOnFlag = true;
				}
				RaisePropertyChanged("IsFlag6on");
			}
			get { return _isIsFlag6on; }
		}



		public bool _editerValidCommandFlag { get; private set; }
		public bool EditerValidCommandFlag
		{

			set
			{
				_editerValidCommandFlag = value;
				RaisePropertyChanged("EditerValidCommandFlag");
			}
			get { return _editerValidCommandFlag; }
		}

		public ICommand _editerValidCommand { get; private set; }
		public ICommand EditerValidCommand
		{
			set
			{
				_editerValidCommand = value;
				RaisePropertyChanged("EditerValidCommand");
			}
			get { return _editerValidCommand; }
		}
		public ICommand ValidCommand { get; private set; }
		private async Task ValiderEdition()
		{
			// `isCommandBusy` makes a second tap that arrives while the exchange is running do
			// nothing.
			if (isCommandBusy == false)
			{
				isCommandBusy = true;
				try
				{
					List<byte> dataToEcrire = tempedit.ToByte();
					List<byte> formattedDatatoSend = new List<byte>();
					// The whole session is serialized and wrapped as a SET_CONFIG_USERS frame, and
					// only the first byte of the reply is checked.
					ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_USERS, dataToEcrire, formattedDatatoSend);
					var  dataReceived = await _sessionBle.SendZenvinixDataOverBle(formattedDatatoSend);
					if (dataReceived.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
					{
						await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question04, "OK");
					}
					else
					{
						// The stored configuration is updated only when there is no NACK; the page
						// pops on both outcomes, but an exception skips the pop and still clears
						// the busy flag.
						_currConfig._sessions._confSessions.ReplaceAt(tempedit._numSession, tempedit);
					}
					await _navigation.PopAsync();
				}
				catch (Exception ex)
				{
				}
				isCommandBusy = false;
			}
		}


		/// <summary>
		/// Positions 0–31 read `flag1` and positions 32–63 read `flag2` at position minus 32, so
		/// position 35 tests bit 3 of `flag2`. Any position of 64 or more returns false.
		/// </summary>
		public bool checkflagstatus(uint flag1,uint flag2,byte bitposn)
		{
			if(bitposn<32)
			{
				var flagtmp1 = flag1 >> bitposn;
				var flagval = flagtmp1 & 0x00000001;
				if (flagval > 0)
					return true;
				else
					return false;
			}
			else if (bitposn < 64)
			{
				bitposn -= 32;
				var flagtmp1 = flag2 >> bitposn;
				var flagval = flagtmp1 & 0x00000001;
				if (flagval > 0)
					return true;
				else
					return false;
			}
			return false;
		}

		/// <summary>
		/// Sets or clears one bit of `_conf1` or `_conf2` on the object passed in and returns that
		/// same object. Positions of 64 or more change nothing. To clear position 3, the mask `1
		/// &lt;&lt; 3` = 8 is XORed with 0xFFFFFFFF to give 0xFFFFFFF7, and that value is ANDed in.
		/// </summary>
		public ConfSession setflagstatus(ConfSession tempeditlocal, byte bitposn, bool setresetflag)
		{
			var valueset = 1;
			uint maxuint = UInt32.MaxValue;
			if (setresetflag == true)
			{
				valueset = 1;
				if (bitposn < 32)
				{
					valueset <<= bitposn;
					tempeditlocal._conf1 = tempeditlocal._conf1 | (uint)valueset;
				}
				else if (bitposn < 64)
				{
					bitposn -= 32;
					valueset <<= bitposn;
					tempeditlocal._conf2 = tempeditlocal._conf2 | (uint)valueset;
				}
			}
			else
			{
				valueset = 1;
				if (bitposn < 32)
				{
					valueset <<= bitposn;
					valueset = (int)(maxuint ^ valueset);
					tempeditlocal._conf1 = tempeditlocal._conf1 & (uint)valueset;
				}
				else if (bitposn < 64)
				{
					bitposn -= 32;
					valueset <<= bitposn;
					valueset = (int)(maxuint ^ valueset);
					tempeditlocal._conf2 = tempeditlocal._conf2 & (uint)valueset;
				}
			}
			return tempeditlocal;
		}

		public ICommand SupprimerUserCommand { get; private set; }
		private async Task supprimerUser()
		{
			// Deletion sends a freshly built session rather than `tempedit`: session 3, for
			// example, becomes name "USER3" with password "USER3". This object is built before the
			// busy check.
			ConfSession tempeditlocal = new ConfSession();
			tempeditlocal._numSession = tempedit._numSession;
			tempeditlocal._nom = "USER" + tempedit._numSession;
			tempeditlocal._motdepasse = tempeditlocal._nom;
			if (isCommandBusy == false)
			{
				isCommandBusy = true;
				try
				{
					List<byte> dataToEcrire = tempeditlocal.ToByte();
					List<byte> formattedDatatoSend = new List<byte>();
					ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_CONFIG_USERS, dataToEcrire, formattedDatatoSend);
					var dataReceived = await _sessionBle.SendZenvinixDataOverBle(formattedDatatoSend);
					if (dataReceived.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
					{
						await Application.Current.MainPage.DisplayAlert(FicLangue.S_Question02, FicLangue.S_Question04, "OK");
					}
					else
					{
						// `tempedit` is replaced only after the device accepts the reset session.
						tempedit = tempeditlocal;
						_currConfig._sessions._confSessions.ReplaceAt(tempedit._numSession, tempedit);
					}
					await _navigation.PopAsync();
				}
				catch (Exception ex)
				{
				}
				isCommandBusy = false;
			}
		}
	}
}
