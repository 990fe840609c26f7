using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Brimeto.OBVANEX.Dialog.Droid;
using Xunit;

namespace Tests.Dialog
{
	/// <summary>The form tests share the one UI loop and activity stack, so they run alone.</summary>
	[CollectionDefinition("Dialog UI", DisableParallelization = true)]
	public class DialogUiCollection
	{
	}

	/// <summary>A form screen: an activity whose one fragment, a DialogListFragment, hosts the elements a test gives.</summary>
	public class FormActivity : Activity
	{
		internal static Element[] Elements;
		internal FormFragment Form;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Form = new FormFragment();
			FragmentManager.BeginTransaction().Add(Android.Resource.Id.Content, Form).Commit();
		}
	}

	public class FormFragment : DialogListFragment
	{
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			AddElements(FormActivity.Elements);
		}
	}

	internal static class Form
	{
		public static FormFragment Show(params Element[] elements)
		{
			foreach (var dialog in Android.App.Dialog.ShowingDialogs)
			{
				dialog.Dismiss();
			}
			ActivityHost.FinishAll();
			FormActivity.Elements = elements;
			var activity = ActivityHost.Start<FormActivity>();
			Looper.MainLooper.RunPending();
			return activity.Form;
		}

		/// <summary>The rows the form's list shows now.</summary>
		public static List<View> Rows(this DialogListFragment form)
		{
			return Enumerable.Range(0, form.ListView.ChildCount).Select(form.ListView.GetChildAt).ToList();
		}

		public static T Find<T>(this View view, string idName) where T : View
		{
			return view.FindViewById<T>(view.Context.Resources.GetIdentifier(idName, "id", view.Context.PackageName));
		}

		public static Android.App.Dialog TopDialog
		{
			get { return Android.App.Dialog.ShowingDialogs.LastOrDefault(); }
		}

		/// <summary>Every view of the kind under the view, in order.</summary>
		public static List<T> All<T>(this View view) where T : View
		{
			return view.Descendants().OfType<T>().ToList();
		}

		/// <summary>Writes a JPEG of the size; an orientation other than 0 goes into an EXIF block as a camera writes it.</summary>
		public static string Jpeg(string path, int width, int height, int orientation = 0)
		{
			var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			bitmap.EraseColor(Color.Orange);
			using (var file = File.Create(path))
			{
				bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, file);
			}
			if (orientation != 0)
			{
				var jpeg = File.ReadAllBytes(path);
				byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
					(byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, (byte)orientation, 0, 0, 0, 0, 0, 0, 0 };
				File.WriteAllBytes(path, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
			}
			return path;
		}

		public static string TempFolder()
		{
			var folder = Path.Combine(Path.GetTempPath(), "dialogtests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
