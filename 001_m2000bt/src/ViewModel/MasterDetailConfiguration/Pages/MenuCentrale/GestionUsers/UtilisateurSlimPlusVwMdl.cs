/*
 * Form for a remote-control user: first name, last name and remote number, plus a count to insert
 * limited to 1–2000. The constructor restores first and last name from a saved text file that
 * ajoutUserBdd overwrites, both using the order first name;last name;number. The number starts
 * from SimpleVwMdl.noSlimPlusBadge and can be replaced by asking the central unit over BLE.
 * LectureIdUtilisateur broadcasts the number it reads, or "0" on refusal, through MessagingCenter,
 * and sends "FormCentralWaitScreen" on every outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.ViewModel;
using m2000bt.ViewModel._Base;

using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
	public class UtilisateurSlimPlusVwMdl : BaseConfCentralVwMdl
	{
		bool _isAddButtonEnable
		{
			get;
			set;
		}
		public bool IsAddButtonEnable
		{
			get { return _isAddButtonEnable; }
			set
			{
				_isAddButtonEnable = value;
				RaisePropertyChanged("IsAddButtonEnable");
			}
		}

		string _isNoTelecommande
		{
			get;
			set;
		}
		public string NoTelecommande
		{
			get { return _isNoTelecommande; }
			set
			{
				_isNoTelecommande = value;
				RaisePropertyChanged("NoTelecommande");
			}
		}

		string _isNomString
		{
			get;
			set;
		}
		public string usernom
		{
			get
			{
				return _isNomString;
			}
			set
			{
				// The stored name is the formatted value, so reading usernom can return something
				// other than what was assigned.
				_isNomString = FicLangue.formatM2000nom(value);
				RaisePropertyChanged("usernom");
			}
		}

		string _isPreNomString
		{
			get;
			set;
		}
		public string userprenom
		{
			get
			{
				return _isPreNomString;
			}
			set
			{
				_isPreNomString = FicLangue.formatM2000nom(value);
				RaisePropertyChanged("userprenom");
			}
		}

		UInt16 _nombreUserToInsert
		{
			get;
			set;
		}
		public UInt16 NombreUserToInsert
		{
			get
			{
				return _nombreUserToInsert;
			}
			set
			{
				// UInt16 cannot be negative, so this only turns 0 into 1.
				if (value <= 0)
				{
					value = 1;
				}
				if (value != _nombreUserToInsert)
				{
					if (value < 1)
					{
						_nombreUserToInsert = 1;
					}
					// Values above 2000 are capped: setting 2500 stores 2000, while 1500 is stored
					// as is.
					if (value > 2000)
					{
						_nombreUserToInsert = 2000;
					}
					else
					{
						_nombreUserToInsert = value;
					}
				}
				// The change is raised even when the value is unchanged, so a bound entry shows
				// the clamped value again after an out-of-range input.
				RaisePropertyChanged("NombreUserToInsert");

			}
		}

		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public UtilisateurSlimPlusVwMdl()
		{
			// Splitting on ';' and '\r' turns "first;last;number;;" into fields where index 0 is
			// the first name and index 1 the last name.
			String[] tempStr = DependencyService.Get<Model.Interface.InterfaceFichierManipulation>().readUserData("m2000bt_emetteur_utilisateur.txt", false).Split(';', '\r');
			// With fewer than two fields, for example an empty file, the names stay unset.
			if (tempStr.Length > 1)
			{
				userprenom = tempStr[0];
				usernom = tempStr[1];
			}

			// Initial number before any read from the central unit; LectureIdUtilisateur replaces
			// it.
			NoTelecommande = SimpleVwMdl.noSlimPlusBadge.ToString();
			NombreUserToInsert = 1;

			AjoutCommand = new Command(async () => await ajoutUserBdd());
			CancelCommand = new Command(async () => await CancelAjoutBdd());
			LectureIdUtilisateurCommand = new Command(async () => await LectureIdUtilisateur());
		}

		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public void cleanUp()
		{
		}



		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand AjoutCommand { get; private set; }
		private async Task ajoutUserBdd()
		{
            // Fields are written in the same order the constructor reads them back: first name,
            // last name, then remote number.
            String userTelecommande = _isPreNomString + ";" + _isNomString + ";" + _isNoTelecommande + ";;";
            // The file is erased before writing, so it always holds a single record.
            DependencyService.Get<Model.Interface.InterfaceFichierManipulation>().saveUserDataEraseFilename("m2000bt_emetteur_utilisateur.txt", false);
            DependencyService.Get<Model.Interface.InterfaceFichierManipulation>().saveUserData(userTelecommande, "m2000bt_emetteur_utilisateur.txt", false);            
            

		}



		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand CancelCommand { get; private set; }
		private async Task CancelAjoutBdd()
		{
			if (!SimpleVwMdl.isCommandBusy)
			{
			}
		}


		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand LectureIdUtilisateurCommand { get; private set; }
		private async Task LectureIdUtilisateur()
		{
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				try
				{
					// The response's first byte is the status or command byte, and the rest
					// carries the identifier.
					List<byte> frameReponse = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getUserId());
					string NumeroUser;
					if (frameReponse.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
					{
						NumeroUser = "0";
						// After a NACK one more frame is read and thrown away before "0" is
						// broadcast.
						frameReponse = await _sessionBle.ReadZenvinixDataOverBle();
						frameReponse.Clear();
						MessagingCenter.Send<Object, string>(this, "FormCentralUserNumeroIdChangedCMD", NumeroUser);
						MessagingCenter.Send<Object>(this, "FormCentralWaitScreen");
						await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question59, "OK");
						SimpleVwMdl.isCommandBusy = false;
						return;
					}
					//---------------------------
					MessagingCenter.Send<Object>(this, "FormCentralWaitScreen");
					// The leading command byte is dropped so that only the identifier bytes are
					// converted.
					frameReponse.RemoveAt(0);
					// The remaining bytes are combined into a 32-bit identifier, turned into a
					// decimal string, broadcast, and shown as the remote number.
					NumeroUser = (Convert.ToString(ProtocolZenvinix.addCMD_BytesToUint32ID(frameReponse)));
					MessagingCenter.Send<Object, string>(this, "FormCentralUserNumeroIdChangedCMD", NumeroUser);
					NoTelecommande = NumeroUser;
				}

				catch (Exception ex)
				{
					// The wait-screen message is sent on the failure path too, so every outcome
					// sends it once.
					MessagingCenter.Send<Object>(this, "FormCentralWaitScreen");
					await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question59, "OK");
				}
				SimpleVwMdl.isCommandBusy = false;
			}
		}



	}
}
