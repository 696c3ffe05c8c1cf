/*
 * Lists four version types, numbered 0 to 3: standard, universal and two custom ones.
 */
namespace m2000bt.Model.Base
{
    public static class ConstTypeVersion
    {
        public enum E_ConstTypeVersion
        {
            STANDARD,
            UNIVERSELLE,
            CUSTOM_1,
            CUSTOM_2,
        };
    }
}
