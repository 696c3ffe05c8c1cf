/*
 * Base class that hands each instance references to the app-wide objects from their Instance
 * properties: central configuration, user session, language file and Bluetooth link. It also holds
 * a static master page field that every subclass shares.
 */
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Constantes;
using m2000bt.Model.Communication;
using m2000bt.View.MasterDetailConfiguration;


namespace m2000bt.Model.Base
{
    public class BaseConfigCentrale
    {
        public static MasterDetailPageVw _masterPage;
        public ConfigCentralePartage _currConfig = ConfigCentralePartage.Instance;
        public SessionUser _sessionUser = SessionUser.Instance;
        public FicLangue _fichierLangue = FicLangue.Instance;
        public BluetoothLib _sessionBle = BluetoothLib.Instance;

        public BaseConfigCentrale()
        {
            // constructeur
        }
    }
}
