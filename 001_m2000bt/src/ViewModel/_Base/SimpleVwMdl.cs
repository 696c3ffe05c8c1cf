/*
 * Common base for the view models. It implements INotifyPropertyChanged and holds the navigation
 * object and the session, language and BLE singletons. It also keeps static state shared by every
 * page.
 */
using m2000bt.Model;
using m2000bt.Model.Base;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.ObjetModifie;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace m2000bt.ViewModel._Base
{
    public class SimpleVwMdl : INotifyPropertyChanged
    {
        public INavigation _navigation;
        public SessionUser _sessionUser = SessionUser.Instance;
        public FicLangue _fichierLangue = FicLangue.Instance;
        public BluetoothLib _sessionBle = BluetoothLib.Instance;

        /// <summary>
        /// Starting with an empty delegate lets the raise methods below invoke PropertyChanged
        /// without a null check, even when no view is bound.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Static, so one busy flag guards commands across all view models at once; the wizard
        /// commands set it on entry and clear it on exit.
        /// </summary>
        public static bool isCommandBusy = false;
        public static bool quitCommandActual = false;
        public static bool showExitLabel = false;
        public static bool quitterApp = false;
        public static int noSlimPlusBadge = 0;
        public static UserInfo userTmpSave = new UserInfo();
        public static ConfGroup groupTempSave = new ConfGroup();
        public static int[] Relay1TmpInt = new int[3];
        public static int[] Relay2TmpInt = new int[3];
        public static int[] Relay3TmpInt = new int[3];
        public static int[] Relay4TmpInt = new int[3];
        public static MList<ConfRelais> RelaisConf = new MList<ConfRelais>();
        public static byte canalRelais1= 0;
        public static byte canalRelais2 = 0;
        public static bool canalRelais2Selected =false;

        protected bool bleComErreur = false;
        protected bool FlagUserOnlyGlobal = false;
        /// <summary>
        /// Each mask is a distinct single bit (1, 2, 4, 8, 16, 32), so several can be combined with
        /// OR and tested with AND.
        /// </summary>
        public const int CHANNEL1MASK = 0x01;
        public const int CHANNEL2MASK = 0x02;
        public const int CHANNEL3MASK = 0x04;
        public const int CHANNEL4MASK = 0x08;
        public const int BADGE1MASK = 0x10;
        public const int BADGE2MASK = 0x20;
        /// <summary>
        /// An empty property name tells bound views that every property of the object changed.
        /// </summary>
        protected void RaiseAllPropertiesChanged()
        {
            var handler = PropertyChanged;
            handler(this, new PropertyChangedEventArgs(string.Empty));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propExpr)
        {
            // Expects a lambda such as () => SomeProperty; a body that is not a member access, or
            // a member that is a field, makes the casts throw.
            var Property = (System.Reflection.PropertyInfo)((MemberExpression)propExpr.Body).Member;
            RaisePropertyChanged(Property.Name);
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            var handler = PropertyChanged;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and raises nothing when the stored and new values are equal by
        /// object.Equals, which also treats two nulls as equal. Otherwise it stores the value,
        /// notifies and returns true.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T storageField, T newValue, Expression<Func<T>> propExpr)
        {
            //if the value hasn't changed, return false
            if (Equals(storageField, newValue))
                return false;
            //update the field with the new value.
            storageField = newValue;
            //raise the NotifyPropertyChanged event
            var Property = (System.Reflection.PropertyInfo)((MemberExpression)propExpr.Body).Member;
            RaisePropertyChanged(Property.Name);
            return true;
        }

        /// <summary>
        /// Same as above, but the name comes from CallerMemberName, so a call from a property
        /// setter notifies that property without naming it.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T storageField, T newValue, [CallerMemberName] string propertyName = "")
        {
            //if the value hasn't changed, return false
            if (Equals(storageField, newValue))
                return false;
            //update the field with the new value.
            storageField = newValue;
            //raise the NotifyPropertyChanged event
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
