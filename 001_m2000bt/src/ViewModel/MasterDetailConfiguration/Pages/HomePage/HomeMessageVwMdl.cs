/*
 * Shows a permission message and takes the user through granting location and then storage
 * permission. Once both are granted, it replaces the whole main page with the master-detail home
 * page. Two repeating timers run side by side: every two seconds one requests missing permissions
 * in stages, and every second the other updates the message and swaps the page when it can. Both
 * read the permission state through the platform service on each tick, so the flow moves on as
 * soon as access is granted, even from outside the app.
 */
using m2000bt.Model;
using m2000bt.Model.Interface;
using m2000bt.Model.ObjetModifie;
using m2000bt.View;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;
using m2000bt.ViewModel._Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.HomePage
{
    class HomeMessageVwMdl : BaseMenuVwMdl
    {
        public string _messageActivBle { set; get; }
        public string MessageActivBle
        {
            set
            {
                _messageActivBle = value;
                RaisePropertyChanged("MessageActivBle");
            }
            get
            {
                return _messageActivBle;
            }
        }



        public bool _isFocus { set; get; }
        public bool isFocus
        {
            set
            {
                _isFocus = value;
                RaisePropertyChanged("isFocus");
            }
            get
            {
                return _isFocus;
            }
        }
        public ICommand OKCommand { set; get; }
        /// <summary>
        /// Requests location first. Storage is requested only when location is already granted, so
        /// one call asks for at most one permission.
        /// </summary>
        public void setOKCommand()
        {
            bool isgranted = false;
            bool isgranted2 = false;

            isgranted = DependencyService.Get<InterfaceFichierManipulation>().testlocation();
            isgranted2 = DependencyService.Get<InterfaceFichierManipulation>().teststorage();

            if (!isgranted)
            {
                 DependencyService.Get<InterfaceFichierManipulation>().demande_location();
            }
            else
            {
               if (!isgranted2)
                {
                    DependencyService.Get<InterfaceFichierManipulation>().demande_storage();
                }
            }

        }

        /// <summary>
        /// phase_ble and phase_storage make the two-second timer issue each automatic request only
        /// once.
        /// </summary>
        private bool phase_ble = true;

        private bool phase_storage = true;
        public HomeMessageVwMdl(String msgteste1, int tempodisplay) : base()
        {
            OKCommand = new Command(() => { this.setOKCommand(); });


            MessageActivBle = msgteste1;

            // The first tick always calls setOKCommand. Later ticks wait until location is
            // granted, make one more request that covers storage, and stop once both permissions
            // are granted. Until then, returning true keeps the timer running.
            Device.StartTimer(TimeSpan.FromSeconds(2), () => // true = Repeat again, // false = Stop the timer
            {
                    if (phase_ble)
                    {
                    setOKCommand();
                    phase_ble = false;
                    }
                else
                {
                    if (DependencyService.Get<InterfaceFichierManipulation>().testlocation())
                    {
                        if (phase_storage)
                    {
                        setOKCommand();
                        phase_storage = false;
                    }
                    else
                        {
                            if (DependencyService.Get<InterfaceFichierManipulation>().testlocation() && DependencyService.Get<InterfaceFichierManipulation>().teststorage())
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            });



            // Each second the message shows the first missing permission, location before storage.
            // When both are granted, the app's main page is replaced and returning false stops the
            // timer.
            Device.StartTimer(TimeSpan.FromSeconds(1), () => // true = Repeat again, // false = Stop the timer
            {
                if (!DependencyService.Get<InterfaceFichierManipulation>().testlocation())
                {
                    MessageActivBle = FicLangue.S_Question89;

                }
                else if (!DependencyService.Get<InterfaceFichierManipulation>().teststorage())
                {
                    MessageActivBle = FicLangue.S_Question91;
                }
                if (DependencyService.Get<InterfaceFichierManipulation>().testlocation() && DependencyService.Get<InterfaceFichierManipulation>().teststorage())
                {
                    Application.Current.MainPage = new MasterDetailPageVw()
                    {
                        Detail = new MyAppNavigationPage(new HomePageVw())
                        {
                            BarBackgroundColor = Color.FromHex("#204474")
                        },
                    };

                    return false;
                }
                else
                {
                    return true;
                }
            });
        }
    }
}
