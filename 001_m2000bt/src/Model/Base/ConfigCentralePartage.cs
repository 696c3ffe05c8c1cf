/*
 * Gives the whole app one shared ConfM2000-derived configuration object. The private constructor
 * blocks other instances, and the static readonly field is built once, before first use.
 */
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Constantes;
using m2000bt.Model.Communication;
using Plugin.Settings.Abstractions;
using Plugin.Settings;

namespace m2000bt.Model.Base
{
    public sealed class ConfigCentralePartage :ConfM2000
    {
        private static readonly ConfigCentralePartage instance = new ConfigCentralePartage();
        private ConfigCentralePartage(){}
        public static ConfigCentralePartage Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
