/*
 * A Xamarin.Forms content view whose layout is defined in XAML and compiled at build time.
 */
#pragma warning disable CS1591

using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Reflection;
using global::System.Runtime.CompilerServices;
using global::Xamarin.Forms;
using global::Xamarin.Forms.Xaml;

namespace JallaTro.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MapSettingsView :
	global::Xamarin.Forms.ContentView
{
	public MapSettingsView()
	{
		// Builds the elements declared in the XAML, so the view stays empty if this call is
		// removed.
		InitializeComponent();
	}
}
