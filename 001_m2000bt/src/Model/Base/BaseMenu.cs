/*
 * Lighter base class for menus: each instance gets the session and language objects, and all
 * instances share one static master page field.
 */
using m2000bt.Model.Constantes;
using m2000bt.Model.Communication;
using m2000bt.View.MasterDetailConfiguration;


namespace m2000bt.Model.Base
{
    public class BaseMenu
    {

        public static MasterDetailPageVw _masterPage;
        public SessionUser _sessionUser = SessionUser.Instance;
        public FicLangue _fichierLangue = FicLangue.Instance;
        public BaseMenu()
        {
        }
    }

 

}
