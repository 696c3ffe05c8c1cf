/*
 * Wraps a ConfJour day with display strings: weekday name, two-digit day, month abbreviation, and
 * either the four-digit year or the text Permanent for a permanent entry.
 */
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfPlagesHoraires;
using System;
using XamForms.Controls;

namespace m2000bt.Model.ObjetModifie
{
    public class MyDateTimeItem
    {
        public ConfJour _dateItem;
        public string _nomJour { get; set; }
        public string _numeroJour { get; set; }
        public string _nomMois { get; set; }
        public string _annee { get; set; }


        public MyDateTimeItem(ConfJour dateItem)
        {
            this._dateItem = dateItem;
            // Formats follow the current culture; this constructor uses the short weekday name
            // ("ddd") while the int constructor uses the full name ("dddd").
            this._nomJour = dateItem._jour.ToString("ddd");
            this._numeroJour = dateItem._jour.ToString("dd");
            this._nomMois = dateItem._jour.ToString("MMM");
            if (dateItem._permanent == true)
            {
                _annee = "Permanent";
            }
            else
            {
                this._annee = dateItem._jour.ToString("yyyy");
            }
        }

        public MyDateTimeItem(int jour, int mois, int annee)
        {
            // Time is set to midnight; DateTime throws ArgumentOutOfRangeException for an invalid
            // day, month or year, for example day 31 in month 4.
            this._dateItem._jour = new DateTime(annee, mois, jour, 0, 0, 0);
            this._nomJour = _dateItem._jour.ToString("dddd");
            this._numeroJour = _dateItem._jour.ToString("dd");
            this._nomMois = _dateItem._jour.ToString("MMM");
            if (_dateItem._permanent == true)
            {
                _annee = "Permanent";
            }
            else
            {
                this._annee = _dateItem._jour.ToString("yyyy");
            }
            
        }


    }
}
