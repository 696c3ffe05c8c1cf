/*
 * Base view model for pages that edit the central's configuration, adding to SimpleVwMdl a shared
 * master page reference and the shared configuration singleton.
 */
using m2000bt.Model.Base;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;
using m2000bt.ViewModel._Base;
using Xamarin.Forms;

namespace m2000bt.ViewModel._Base
{
    public class BaseConfCentralVwMdl : SimpleVwMdl
    {
        public static MasterDetailPageVw _masterPage;
        public ConfigCentralePartage _currConfig = ConfigCentralePartage.Instance;
    }
}
