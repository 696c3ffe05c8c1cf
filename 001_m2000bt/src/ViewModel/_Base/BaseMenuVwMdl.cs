/*
 * Base view model for menu pages, adding only a master page reference shared by all instances.
 */
using m2000bt.Model.Communication;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.ViewModel._Base;

namespace m2000bt.ViewModel._Base
{
    public class BaseMenuVwMdl : SimpleVwMdl
    {
        public static MasterDetailPageVw _masterPage;
    }
}
