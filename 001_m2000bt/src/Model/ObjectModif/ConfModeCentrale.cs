using m2000bt.Model.Constantes;

namespace m2000bt.Model.ObjetModifie
{
    public class ConfModeCentrale
    {
        ConfCentrale_Cst.E_ModeM2000 _modeEnum { get; set; }

        /// <summary>
        /// set et get de du mode de la centrale enumeration
        /// </summary>
        public ConfCentrale_Cst.E_ModeM2000 ModeEnum
        {
            // Writes the backing fields rather than the other property, so the two setters never
            // call each other. The enum-to-string mapping uses entries 0, 1 and 2 of
            // FicLangue.ModeCentraleString, the same indices ModeString matches against.
            set
            {
                _modeEnum = value;
                // Any other enum value updates only the enum and leaves the previous string in
                // place.
                if (value == ConfCentrale_Cst.E_ModeM2000.AUTONOME)
                {
                    _modeString = FicLangue.ModeCentraleString[0];
                }
                else if (value == ConfCentrale_Cst.E_ModeM2000.MASTER)
                {
                    _modeString = FicLangue.ModeCentraleString[1];
                }
                else if (value == ConfCentrale_Cst.E_ModeM2000.SLAVE)
                {
                    _modeString = FicLangue.ModeCentraleString[2];
                }

            }
            get { return _modeEnum; }
        }

        /// <summary>
        /// set et get de del'enumeration du mode en string
        /// </summary>
        string _modeString { get; set; }

        /// <summary>
        /// set et get du mode de la centrale en string
        /// </summary>
        public string ModeString
        {
            set
            {
                // The string is stored even when it matches none of the three entries. The enum
                // then keeps its previous value.
                _modeString = value;
                if (value == FicLangue.ModeCentraleString[0])
                {
                    _modeEnum = ConfCentrale_Cst.E_ModeM2000.AUTONOME;
                }
                else if (value == FicLangue.ModeCentraleString[1])
                {
                    _modeEnum = ConfCentrale_Cst.E_ModeM2000.MASTER;
                }
                else if (value == FicLangue.ModeCentraleString[2])
                {
                    _modeEnum = ConfCentrale_Cst.E_ModeM2000.SLAVE;
                }

            }
            get { return _modeString; }
        }

        /// <summary>
        /// initialiser le mode de la centrale (enum)
        /// </summary>
        /// <param name="modeEnum"></param>
        public ConfModeCentrale(ConfCentrale_Cst.E_ModeM2000 modeEnum)
        {
            // Goes through the property so the mode string is filled in as well.
            ModeEnum = modeEnum;
        }

        /// <summary>
        /// constructeur par défaut (init centrale en mode autonome)
        /// </summary>
        public ConfModeCentrale()
        {
            ModeEnum = ConfCentrale_Cst.E_ModeM2000.AUTONOME; ;

        }

    }
}
