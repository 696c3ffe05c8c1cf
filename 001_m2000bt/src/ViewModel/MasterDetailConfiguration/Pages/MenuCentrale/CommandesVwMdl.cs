/*
 * Polls a BLE-connected device every 500 ms for its input/output status and turns the two status
 * bytes it returns into on/off LED images that the page binds. Four commands queue a relay
 * activation, and the same timer sends it. The constructor starts that timer. On each tick it
 * either reads status or, if a relay number is queued and no other command holds the shared
 * SimpleVwMdl.isCommandBusy flag, sends the activation and clears the queue. Both the read and the
 * activation take and release that flag, so they wait for each other's BLE exchange. Polling ends
 * once flagFinLectureStatus is set by cleanUp or by the MasterDetailPageCall message, or when the
 * device disconnects.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Essentials;

using System.Collections.Generic;
using System.Linq;

using m2000bt.ViewModel._Base;
using m2000bt.Model;
using m2000bt.Model.Base;
using m2000bt.Model.Interface;
using m2000bt.Model.Communication;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale;


namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale
{
	public class CommandesVwMdl : BaseConfCentralVwMdl
    {
		/// <summary>
		/// When true, the polling timer returns false on its next tick and stops.
		/// </summary>
		public bool flagFinLectureStatus;
		/// <summary>
		/// Last two status bytes applied to the images. A reply equal to both is ignored, so no
		/// image is reassigned and no vibration fires. Both start at 0.
		/// </summary>
		public int lastStatus1,lastStatus2;

		/// <summary>
		/// Relay number (1 to 4) queued by ActivationRelaiIndirect, or 0 when nothing is pending. A
		/// second press before the next tick overwrites the first.
		/// </summary>
		private byte ativa_relay;

		private bool _IsVibon;
		public bool IsVibon {
			get { return _IsVibon;}
			set {
				_IsVibon = value;
				RaisePropertyChanged("IsVibon");
			}
		}

		public EventHandler _switchAffichageRelais;
		/// <summary>
		/// Assigning a handler also invokes it at once, with _currConfig as sender.
		/// </summary>
		public EventHandler SwitchAffichageRelais {
			get { return _switchAffichageRelais;} 
			set { 
				_switchAffichageRelais = value;
				_switchAffichageRelais(_currConfig, new EventArgs());
			}
		}

		/// <summary>
		/// Relay1..4StatusColor show the RELAY_ON bit of a status byte. The Val, BP, D0 and D1
		/// groups below show the other flag bits of the same byte.
		/// </summary>
		private ImageSource _Relay1StatusColor;
		public ImageSource Relay1StatusColor {
			get { return _Relay1StatusColor;}
			set {
				_Relay1StatusColor = value;
				RaisePropertyChanged("Relay1StatusColor");
			}
		}
		private ImageSource _Relay2StatusColor;
		public ImageSource Relay2StatusColor { 
			get { return _Relay2StatusColor;}
			set {
				_Relay2StatusColor = value;
				RaisePropertyChanged("Relay2StatusColor");
			}
		}
		private ImageSource _Relay3StatusColor;
		public ImageSource Relay3StatusColor {
			get { return _Relay3StatusColor; }
			set {
				_Relay3StatusColor = value;
				RaisePropertyChanged("Relay3StatusColor");
			}
		}
		private ImageSource _Relay4StatusColor;
		public ImageSource Relay4StatusColor {
			get { return _Relay4StatusColor; }
			set {
				_Relay4StatusColor = value;
				RaisePropertyChanged("Relay4StatusColor");
			}
		}

		private ImageSource _ValRelay1StatusColor;
		public ImageSource ValRelay1StatusColor {
			get { return _ValRelay1StatusColor;}
			set {
				_ValRelay1StatusColor = value;
				RaisePropertyChanged("ValRelay1StatusColor");
			}
		}
		private ImageSource _ValRelay2StatusColor;
		public ImageSource ValRelay2StatusColor {
			get { return _ValRelay2StatusColor; }
			set {
				_ValRelay2StatusColor = value;
				RaisePropertyChanged("ValRelay2StatusColor");
			}
		}
		private ImageSource _ValRelay3StatusColor;
		public ImageSource ValRelay3StatusColor {
			get { return _ValRelay3StatusColor;}
			set {
				_ValRelay3StatusColor = value;
				RaisePropertyChanged("ValRelay3StatusColor");
			}
		}
		private ImageSource _ValRelay4StatusColor;
		public ImageSource ValRelay4StatusColor {
			get { return _ValRelay4StatusColor; }
			set {
				_ValRelay4StatusColor = value;
				RaisePropertyChanged("ValRelay4StatusColor");
			}
		}

		private ImageSource _BPRelay1StatusColor;
		public ImageSource BPRelay1StatusColor {
			get { return _BPRelay1StatusColor;}
			set {
				_BPRelay1StatusColor = value;
				RaisePropertyChanged("BPRelay1StatusColor");
			}
		}
		private ImageSource _BPRelay2StatusColor;
		public ImageSource BPRelay2StatusColor {
			get { return _BPRelay2StatusColor;}
			set {
				_BPRelay2StatusColor = value;
				RaisePropertyChanged("BPRelay2StatusColor");
			}
		}
		private ImageSource _BPRelay3StatusColor;
		public ImageSource BPRelay3StatusColor {
			get { return _BPRelay3StatusColor; }
			set {
				_BPRelay3StatusColor = value;
				RaisePropertyChanged("BPRelay3StatusColor");
			}
		}
		private ImageSource _BPRelay4StatusColor;
		public ImageSource BPRelay4StatusColor {
			get { return _BPRelay4StatusColor; }
			set {
				_BPRelay4StatusColor = value;
				RaisePropertyChanged("BPRelay4StatusColor");
			}
		}

		private ImageSource _D0Relay1StatusColor;
		public ImageSource D0Relay1StatusColor {
			get { return _D0Relay1StatusColor;}
			set {
				_D0Relay1StatusColor = value;
				RaisePropertyChanged("D0Relay1StatusColor");
			}
		}
		private ImageSource _D0Relay2StatusColor;
		public ImageSource D0Relay2StatusColor {
			get { return _D0Relay2StatusColor; }
			set {
				_D0Relay2StatusColor = value;
				RaisePropertyChanged("D0Relay2StatusColor");
			}
		}
		private ImageSource _D0Relay3StatusColor;
		public ImageSource D0Relay3StatusColor {
			get { return _D0Relay3StatusColor;}
			set {
				_D0Relay3StatusColor = value;
				RaisePropertyChanged("D0Relay3StatusColor");
			}
		}
		private ImageSource _D0Relay4StatusColor;
		public ImageSource D0Relay4StatusColor {
			get { return _D0Relay4StatusColor; }
			set {
				_D0Relay4StatusColor = value;
				RaisePropertyChanged("D0Relay4StatusColor");
			}
		}

		private ImageSource _D1Relay1StatusColor;
		public ImageSource D1Relay1StatusColor {
			get { return _D1Relay1StatusColor; }
			set {
				_D1Relay1StatusColor = value;
				RaisePropertyChanged("D1Relay1StatusColor");
			}
		}
		private ImageSource _D1Relay2StatusColor;
		public ImageSource D1Relay2StatusColor {
			get { return _D1Relay2StatusColor;}
			set {
				_D1Relay2StatusColor = value;
				RaisePropertyChanged("D1Relay2StatusColor");
			}
		}
		private ImageSource _D1Relay3StatusColor;
		public ImageSource D1Relay3StatusColor {
			get { return _D1Relay3StatusColor; }
			set {
				_D1Relay3StatusColor = value;
				RaisePropertyChanged("D1Relay3StatusColor");
			}
		}
		private ImageSource _D1Relay4StatusColor;
		public ImageSource D1Relay4StatusColor {
			get { return _D1Relay4StatusColor;}
			set {
				_D1Relay4StatusColor = value;
				RaisePropertyChanged("D1Relay4StatusColor");
			}
		}

        /// <summary>
        /// ButtonSelectImg marks an active flag and ButtonDeselectImg an inactive one. Each image
        /// source is created once and shared by every indicator property.
        /// </summary>
        private Color ButtonDeselect = Color.LightGray;
        private Color ButtonSelect = Color.Red;
        private ImageSource ButtonSelectImg = ImageSource.FromFile("ic_led_on3.png");
        private ImageSource ButtonDeselectImg = ImageSource.FromFile("ic_led_off3.png");


        public CommandesVwMdl()
        {
			// Every indicator starts on the off image until a status reply differs from
			// lastStatus1/lastStatus2.
			flagFinLectureStatus = false;

			Relay1StatusColor = ButtonDeselectImg;
			ValRelay1StatusColor = ButtonDeselectImg;
			BPRelay1StatusColor = ButtonDeselectImg;
			D0Relay1StatusColor = ButtonDeselectImg;
			D1Relay1StatusColor = ButtonDeselectImg;

			Relay2StatusColor = ButtonDeselectImg;
			ValRelay2StatusColor = ButtonDeselectImg;
			BPRelay2StatusColor = ButtonDeselectImg;
			D0Relay2StatusColor = ButtonDeselectImg;
			D1Relay2StatusColor = ButtonDeselectImg;

			Relay3StatusColor = ButtonDeselectImg;
			ValRelay3StatusColor = ButtonDeselectImg;
			BPRelay3StatusColor = ButtonDeselectImg;
			D0Relay3StatusColor = ButtonDeselectImg;
			D1Relay3StatusColor = ButtonDeselectImg;

			Relay4StatusColor = ButtonDeselectImg;
			ValRelay4StatusColor = ButtonDeselectImg;
			BPRelay4StatusColor = ButtonDeselectImg;
			D0Relay4StatusColor = ButtonDeselectImg;
			D1Relay4StatusColor = ButtonDeselectImg;

            // The commands only queue the relay number. The timer does the send once the shared
            // busy flag is free.
            ActiveRelai1Command = new Command(() => ActivationRelaiIndirect(1));
            ActiveRelai2Command = new Command(() => ActivationRelaiIndirect(2));
            ActiveRelai3Command = new Command(() => ActivationRelaiIndirect(3));
            ActiveRelai4Command = new Command(() => ActivationRelaiIndirect(4)); 
            TimeSpan interval = TimeSpan.FromMilliseconds(500);


			// This message ends polling. Unsubscribing inside the handler means it acts at most
			// once for this instance.
			MessagingCenter.Subscribe<object, bool>(this, "MasterDetailPageCall", (sender, arg) =>
			{
				flagFinLectureStatus = true;
				MessagingCenter.Unsubscribe<object, bool>(this, "MasterDetailPageCall");
			});

			// Each tick stops if flagged. While the device is connected, it reads status when
			// nothing is queued, otherwise sends the queued relay once the busy flag is free, and
			// keeps repeating. On disconnect it drops the subscription and stops.
			Device.StartTimer(interval, () =>
			{
				if(flagFinLectureStatus)
				{
					return false;
				}
				if(_sessionBle._isDeviceConnected)
				{
					// statusReadM2000 is started without awaiting, so a slow reply can still be
					// running at the next tick. That tick's call then sees isCommandBusy and
					// skips.
					if(ativa_relay == 0)
	                    statusReadM2000();
					else if (!SimpleVwMdl.isCommandBusy)
					{
						ActivationRelai(ativa_relay);
						// Cleared right after the send starts. While isCommandBusy is held, the
						// value stays queued and is retried on a later tick.
						ativa_relay = 0;
					}
					return true;
				}
				MessagingCenter.Unsubscribe<object, bool>(this, "MasterDetailPageCall");
				return false; // True = Repeat again, False = Stop the timer
			});
        }

		/// <summary>
		/// Stops the polling timer on its next tick.
		/// </summary>
		public void cleanUp()
		{
			flagFinLectureStatus = true;
		}

        /// <summary>
        /// Sends the status request. For a two-byte reply, byte 1 drives the relay 1 indicators and
        /// byte 2 the relay 2 indicators; relays 3 and 4 are not updated here. Returns at once if
        /// another command holds isCommandBusy.
        /// </summary>
        public async Task statusReadM2000()
        {
			// Bit masks within each status byte. RELAY_ON lights its image when its bit is set;
			// the other four light when their bit is clear.
			int RELAY_ON = 1;
			int RELAY_VAL_ON = 2;
			int RELAY_BP_ON = 4;
			int RELAY_D0_ON = 8;
			int RELAY_D1_ON = 16;
            try
            {
                if (!SimpleVwMdl.isCommandBusy)
                {
                    SimpleVwMdl.isCommandBusy = true;
                    List<byte> buffRetourlist = new List<byte>();
                    buffRetourlist = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.getIOstatus()); //byte data

                    // Replies of any other length are ignored, but the busy flag is still released
                    // below.
                    if (buffRetourlist.Count == 2)
                    {
						int i1 = buffRetourlist.ElementAt(0);
						int i2 = buffRetourlist.ElementAt(1);

						if(i1 != lastStatus1 || i2 != lastStatus2)
						{
							lastStatus1 = i1;
							lastStatus2 = i2;
							TimeSpan delay = TimeSpan.FromSeconds(0.2);

							// Vibrates once per changed status, and only if the user turned
							// vibration feedback on.
							if (_sessionUser._vibrationFeedBack)
								Vibration.Vibrate();

							// Example: i1 = 5 (bits 1 and 4 set) gives Relay1 on, Val lit (bit 2
							// clear), BP off (bit 4 set), and D0 and D1 lit (bits 8 and 16 clear).
							if( (i1 & RELAY_ON) == RELAY_ON )
								Relay1StatusColor =  ButtonSelectImg;
							else
								Relay1StatusColor =  ButtonDeselectImg;
							if( (i1 & RELAY_VAL_ON) == 0 )
								ValRelay1StatusColor =  ButtonSelectImg;
							else
								ValRelay1StatusColor =  ButtonDeselectImg;
							if( (i1 & RELAY_BP_ON) == 0 )
								BPRelay1StatusColor =  ButtonSelectImg;
							else
								BPRelay1StatusColor =  ButtonDeselectImg;
							if( (i1 & RELAY_D0_ON) == 0 )
								D0Relay1StatusColor =  ButtonSelectImg;
							else
								D0Relay1StatusColor =  ButtonDeselectImg;
							if( (i1 & RELAY_D1_ON) == 0 )
								D1Relay1StatusColor =  ButtonSelectImg;
							else
								D1Relay1StatusColor =  ButtonDeselectImg;

							// Same decoding as above, applied to the second byte for the relay 2
							// indicators.
							if( (i2 & RELAY_ON) == RELAY_ON )
								Relay2StatusColor =  ButtonSelectImg;
							else
								Relay2StatusColor =  ButtonDeselectImg;
							if( (i2 & RELAY_VAL_ON) == 0 )
								ValRelay2StatusColor =  ButtonSelectImg;
							else
								ValRelay2StatusColor =  ButtonDeselectImg;
							if( (i2 & RELAY_BP_ON) == 0 )
								BPRelay2StatusColor =  ButtonSelectImg;
							else
								BPRelay2StatusColor =  ButtonDeselectImg;
							if( (i2 & RELAY_D0_ON) == 0 )
								D0Relay2StatusColor =  ButtonSelectImg;
							else
								D0Relay2StatusColor =  ButtonDeselectImg;
							if( (i2 & RELAY_D1_ON) == 0 )
								D1Relay2StatusColor =  ButtonSelectImg;
							else
								D1Relay2StatusColor =  ButtonDeselectImg;
						}
                    }
                    SimpleVwMdl.isCommandBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Releases the flag on any failure so later reads and activations can still run.
                SimpleVwMdl.isCommandBusy = false;
            }
        }

        public ICommand ActiveRelai1Command { get; private set; }
        public ICommand ActiveRelai2Command { get; private set; }
		public ICommand ActiveRelai3Command { get; private set; }
		public ICommand ActiveRelai4Command { get; private set; }

		/// <summary>
		/// Bound to the relay commands. It stores the choice for the timer instead of sending it
		/// directly.
		/// </summary>
		public void ActivationRelaiIndirect(byte numRelai)
		{
			ativa_relay = numRelai;
		}

		/// <summary>
		/// Sends the activation for relay numRelai, numbered 1 to 4. The protocol call gets it
		/// zero-based, so relay 1 goes out as 0. Does nothing when isCommandBusy is already held.
		/// </summary>
		public async Task ActivationRelai(byte numRelai)
        {
            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;
                try
                {
                List<byte> buffRetourlist = new List<byte>();
                buffRetourlist = await _sessionBle.SendZenvinixDataOverBle(ProtocolZenvinix.ActiveRelai((byte)(numRelai - 1))); //byte data

				// An empty reply throws here and ends in the catch alert below.
				int ra1 = buffRetourlist.ElementAt(0);

                // A CMD_NACK first byte means the device refused the activation, so an error alert
                // is shown.
                if (ra1 == Model.Constantes.ProtocolZenvinix_Cst.CMD_NACK)
                {
					string mesg = "Activation relai numéro " + numRelai + " échouée";
					await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, mesg, "OK");
                }
                }
                catch (Exception)
                {
					await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Activation relai numéro " + numRelai + " échouée", "OK");
                }

                
                // Released only after any alert is dismissed, so status polling pauses while an
                // error is on screen.
                SimpleVwMdl.isCommandBusy = false;

            }
        }

     }
}
