/*
 * Drives the central user database menu, with commands to add a user, search by index, search by
 * name and trigger the anti-passback reset. Each command that pushes a page first sets
 * `isCommandBusy`, so another pushing command does nothing until it finishes. The add and
 * search-by-index commands wait for the pushed page, then send "FormCentralUserInitCMD" with a
 * `UserInfo` so that page can fill its form. The progress helpers forward values to listeners
 * through `MessagingCenter`.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using m2000bt.Model.ObjetModifie;
using System.Windows.Input;
using System.Collections.Generic;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.ViewModel._Base;
using System.Linq;
using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Data;
using m2000bt.Model.Constantes;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
	public class GestionBddCentralUsersVwMdl : BaseConfCentralVwMdl
	{
		public string _countValue;
		public UserInfo _utilisateurFormulaire;
		public string CountValue
		{
			set
			{
				_countValue = value;
				RaisePropertyChanged("CountValue");
			}
			get { return _countValue; }
		}

		public void ProgressTextSave(uint tempo)
		{
			// Progress values are not held here; they are wrapped and broadcast on "progresstext"
			// or "progressbar" for whichever view subscribes.
			ProgressValueText textvalue = new ProgressValueText();
			textvalue.setValue(tempo);
			MessagingCenter.Send<ProgressValueText>(textvalue, "progresstext");
		}

		bool _isButEtatMixteVisible { get; set; }
		public bool ButEtatMixteVisible
		{
			set
			{
				// The property-changed event is raised only when the value really changes;
				// `IsProgressBarVisible` follows the same rule.
				if (_isButEtatMixteVisible != value)
				{
					_isButEtatMixteVisible = value;
					RaisePropertyChanged("ButEtatMixteVisible");
				}
			}
			get
			{
				return _isButEtatMixteVisible;
			}
		}
		bool _isProgressBarVisible { set; get; }
		public bool IsProgressBarVisible
		{
			set
			{
				if (_isProgressBarVisible != value)
				{
					_isProgressBarVisible = value;
					RaisePropertyChanged("IsProgressBarVisible");
				}
			}
			get
			{
				return _isProgressBarVisible;
			}
		}



		public GestionBddCentralUsersVwMdl(INavigation nav)
		{
			_navigation = nav;
			AddUserCommand = new Command(async () => await AjouterUserBddUser());
			SearchUserCommandById = new Command(async () => await SearchUserById());
			SearchUserCommandByName = new Command(async () => await SearchUserByName());
			AntiBypassUserCommand = new Command(async () => await AntiBypassCommand());
			// The mixed-state button is shown only when anti-passback is enabled in the loaded
			// general configuration.
			ButEtatMixteVisible = _currConfig._generale._antipassback;
			UpdateBddCountCmdX();
		}

		public void ProgressLoadBar(double value, uint tempo)
		{
			ProgressValue progressBar = new ProgressValue();
			progressBar.setValue(value, tempo);
			MessagingCenter.Send<ProgressValue>(progressBar, "progressbar");
		}

		public ICommand AddUserCommand { get; private set; }

		public async Task AjouterUserBddUser()
		{
			if (isCommandBusy == false)
			{
				isCommandBusy = true;
				UserInfo newUser = new UserInfo();
				try
				{
					Task taskpush = _navigation.PushAsync(new AjoutUtilisateurBddVw());
					await taskpush;
					if (taskpush.IsCompleted == true)
					{
						// The form receives a blank `UserInfo`, so the add page starts empty.
						MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", newUser);
					}
				}
				catch (Exception ex)
				{

				}
				isCommandBusy = false;
			}
		}

		public ICommand SearchUserCommandById { get; private set; }
		public async Task SearchUserById()
		{
			UserInfo userTmp = new UserInfo();
			// The device is queried for index 0 before the busy check, so this exchange runs even
			// when another command holds `isCommandBusy`.
			var dataReceived = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.SearchUsersByIdx(0));
			if (dataReceived.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
			{
				await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question12, "OK");
			}
			else
			{
				// After the leading acknowledgement byte is removed, the rest of the reply is
				// decoded as the user record and a copy is stored in `SimpleVwMdl.userTmpSave`.
				dataReceived.RemoveAt(0);//retrait de l'ACK
				userTmp.FromBytes(dataReceived);
				SimpleVwMdl.userTmpSave = Model.Constantes.FuncStatic.Clone<UserInfo>(userTmp);
			}

			if (isCommandBusy == false)
			{
				isCommandBusy = true;
				try
				{
					Task taskpush = _navigation.PushAsync(new RechercherUtilisateurIDVw());
					await taskpush;
					if (taskpush.IsCompleted == true)
					{
						// On a NACK, `userTmp` is never filled, so the search page receives a
						// blank user.
						MessagingCenter.Send<object, UserInfo>(this, "FormCentralUserInitCMD", userTmp);
					}
				}
				catch (Exception ex)
				{

				}
				isCommandBusy = false;
			}
			return;
		}

		public ICommand AntiBypassUserCommand { get; private set; }
		public async Task AntiBypassCommand()
		{
			UserInfo userTmp = new UserInfo();
			// Nothing is sent unless the user answers yes to the confirmation.
			if (!await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question00 + FicLangue.S_Question67, FicLangue.S_OUI, FicLangue.S_NON))
				return;
			List<byte> tempbytelog = ProtocolZenvinix.SetEtatMixte();
			List<byte> tempsendretbytelog = await _sessionBle.SendZenvinixDataOverBle(tempbytelog);
			if (tempsendretbytelog.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
			{
				await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question12, "OK");
				return;
			}
			tempsendretbytelog.RemoveAt(0);//retrait de l'ACK
			// The success alert appears only after a reply that does not start with NACK.
			await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question06, "OK");
		}


		public ICommand SearchUserCommandByName { get; private set; }
		public async Task SearchUserByName()
		{
			if (isCommandBusy == false)
			{
				isCommandBusy = true;
				try
				{
					await _navigation.PushAsync(new RechercherUtilisateurNameVw());
				}
				catch (Exception ex)
				{

				}
				isCommandBusy = false;
			}
		}


		public async Task UpdateBddCountCmdX()
		{
		}
	}
}
