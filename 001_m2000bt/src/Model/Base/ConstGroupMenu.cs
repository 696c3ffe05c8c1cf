/*
 * Names the four menu groups as an enum nested in an otherwise empty class.
 */
namespace m2000bt.Model.Base
{
    public class ConstGroupMenu
    {
        public enum E_GroupeMenu
        {
            CENTRALE,
            ARCHIVE,
            UPDATE,
            INFORMATION
        }

        public ConstGroupMenu()
        {
        }
    }
}
