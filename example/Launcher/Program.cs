// Plays Android and nothing more: starts SplashActivity through the Mono.Android stand-in's life cycle, on the app's main thread, then hands the console to the screen.
using System;
using Android.App;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

Activity.AffinityFinished += () => { Console.Out.WriteLine("(the app closed itself)"); Environment.Exit(0); };
UiLoop.Invoke(() => Activity.Launch(typeof(m2000bt.Droid.SplashActivity)));
System.Threading.SpinWait.SpinUntil(() => Xamarin.Forms.Application.Current != null, 5000); // the splash hands over to MainActivity
new ConsoleScreen(Console.Out, on => ((BleImplementation)CrossBluetoothLE.Current).SetState(on ? BluetoothState.On : BluetoothState.Off),
    id => SimulatedCentral.Current.PresentBadge(id), () => SimulatedCentral.Current.Busy).Run(Console.In);
