// Stand-in for the Android/Java binding API (Android.Graphics, Android.Graphics.Drawables): in-memory
// bitmaps and drawing, done with System.Drawing (libgdiplus on Linux), so images are really decoded,
// scaled, drawn on and saved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SD = System.Drawing;

namespace Android.Graphics
{
	/// <summary>An ARGB colour.</summary>
	public struct Color : IEquatable<Color>
	{
		private readonly int _argb;

		public Color(int argb) { _argb = argb; }

		public Color(int r, int g, int b) : this(r, g, b, 255) { }

		public Color(int r, int g, int b, int a) { _argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff); }

		public byte A { get { return (byte)(_argb >> 24); } }
		public byte R { get { return (byte)(_argb >> 16); } }
		public byte G { get { return (byte)(_argb >> 8); } }
		public byte B { get { return (byte)_argb; } }

		public int ToArgb() { return _argb; }

		public static implicit operator int(Color c) { return c._argb; }

		public static Color Argb(int alpha, int red, int green, int blue) { return new Color(red, green, blue, alpha); }

		public static Color Rgb(int red, int green, int blue) { return new Color(red, green, blue); }

		public static int GetRedComponent(int color) { return (color >> 16) & 0xff; }
		public static int GetGreenComponent(int color) { return (color >> 8) & 0xff; }
		public static int GetBlueComponent(int color) { return color & 0xff; }

		/// <summary>"#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB" or a colour name.</summary>
		public static Color ParseColor(string colorString)
		{
			var s = (colorString ?? "").Trim();
			if (s.StartsWith("#", StringComparison.Ordinal))
			{
				var hex = s.Substring(1);
				// Three- and four-digit forms and every System.Drawing colour name are accepted
				// here, while Android's parseColor takes only six or eight hex digits and a short
				// list of names, and throws IllegalArgumentException for anything else.
				if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
				if (hex.Length == 6) hex = "ff" + hex;
				if (hex.Length == 8 && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return new Color(unchecked((int)v));
			}
			var named = SD.Color.FromName(s);
			if (named.IsKnownColor) return new Color(named.ToArgb());
			throw new Java.Lang.IllegalArgumentException("Unknown color: " + colorString);
		}

		public static Color Black { get { return new Color(unchecked((int)0xff000000)); } }
		public static Color White { get { return new Color(unchecked((int)0xffffffff)); } }
		public static Color Transparent { get { return new Color(0); } }
		public static Color Red { get { return new Color(unchecked((int)0xffff0000)); } }
		public static Color Green { get { return new Color(unchecked((int)0xff00ff00)); } }
		public static Color Blue { get { return new Color(unchecked((int)0xff0000ff)); } }
		public static Color Yellow { get { return new Color(unchecked((int)0xffffff00)); } }
		public static Color Gray { get { return new Color(unchecked((int)0xff888888)); } }
		public static Color DarkGray { get { return new Color(unchecked((int)0xff444444)); } }
		public static Color LightGray { get { return new Color(unchecked((int)0xffcccccc)); } }
		public static Color Orange { get { return new Color(unchecked((int)0xffffa500)); } }

		internal SD.Color ToSystem() { return SD.Color.FromArgb(_argb); }

		public bool Equals(Color other) { return other._argb == _argb; }
		public override bool Equals(object obj) { return obj is Color c && c._argb == _argb; }
		public override int GetHashCode() { return _argb; }
		public static bool operator ==(Color a, Color b) { return a._argb == b._argb; }
		public static bool operator !=(Color a, Color b) { return a._argb != b._argb; }
		public override string ToString() { return "#" + ((uint)_argb).ToString("x8"); }
	}

	internal static class Gdi
	{
		static Gdi()
		{
			AppContext.SetSwitch("System.Drawing.EnableUnixSupport", true);
		}

		public static void Ensure() { }
	}

	/// <summary>An image in memory (32-bit ARGB).</summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		private SD.Bitmap _image;
		private Config _config;

		internal Bitmap(SD.Bitmap image, Config config)
		{
			_image = image;
			_config = config ?? Config.Argb8888;
		}

		internal SD.Bitmap Image
		{
			get
			{
				if (_image == null) throw new Java.Lang.IllegalStateException("Can't use a recycled bitmap");
				return _image;
			}
		}

		public int Width { get { return Image.Width; } }

		public int Height { get { return Image.Height; } }

		public int ByteCount { get { return Width * Height * _config.BytesPerPixel; } }

		public bool IsRecycled { get { return _image == null; } }

		/// <summary>
		/// Always true in this stub, whereas on Android a bitmap from BitmapFactory is immutable
		/// unless asked otherwise.
		/// </summary>
		public bool IsMutable { get { return true; } }

		public Config GetConfig() { return _config; }

		public void Recycle()
		{
			_image?.Dispose();
			_image = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Recycle();
			base.Dispose(disposing);
		}

		public int GetPixel(int x, int y) { return Image.GetPixel(x, y).ToArgb(); }

		public void SetPixel(int x, int y, int color) { Image.SetPixel(x, y, SD.Color.FromArgb(color)); }

		public void EraseColor(int c)
		{
			using (var g = SD.Graphics.FromImage(Image)) g.Clear(SD.Color.FromArgb(c));
		}

		/// <summary>
		/// The config only changes the reported ByteCount, and isMutable is ignored, whereas
		/// Android converts the pixels to the given config and honours isMutable.
		/// </summary>
		public Bitmap Copy(Config config, bool isMutable) { return new Bitmap(new SD.Bitmap(Image), config); }

		/// <summary>Writes the image as JPEG or PNG (WEBP is written as PNG).</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			if (format == CompressFormat.Jpeg)
			{
				var codec = SD.Imaging.ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == SD.Imaging.ImageFormat.Jpeg.Guid);
				using (var parameters = new SD.Imaging.EncoderParameters(1))
				{
					parameters.Param[0] = new SD.Imaging.EncoderParameter(SD.Imaging.Encoder.Quality, (long)System.Math.Max(0, System.Math.Min(100, quality)));
					Image.Save(stream, codec, parameters);
				}
			}
			else
			{
				Image.Save(stream, SD.Imaging.ImageFormat.Png);
			}
			return true;
		}

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			Gdi.Ensure();
			if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
			var image = new SD.Bitmap(width, height, SD.Imaging.PixelFormat.Format32bppArgb);
			return new Bitmap(image, config);
		}

		public static Bitmap CreateBitmap(Bitmap source) { return new Bitmap(new SD.Bitmap(source.Image), source._config); }

		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) { return CreateBitmap(source, x, y, width, height, null, false); }

		/// <summary>The part of the source, transformed by the matrix (rotation and scale).</summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			if (x < 0 || y < 0 || x + width > source.Width || y + height > source.Height)
			{
				throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width()");
			}
			var t = m?.Value ?? System.Numerics.Matrix3x2.Identity;
			var corners = new[] { new System.Numerics.Vector2(0, 0), new System.Numerics.Vector2(width, 0), new System.Numerics.Vector2(0, height), new System.Numerics.Vector2(width, height) }
				.Select(c => System.Numerics.Vector2.Transform(c, t)).ToArray();
			float minX = corners.Min(c => c.X), minY = corners.Min(c => c.Y);
			int w = System.Math.Max(1, (int)System.Math.Round(corners.Max(c => c.X) - minX));
			int h = System.Math.Max(1, (int)System.Math.Round(corners.Max(c => c.Y) - minY));
			var result = CreateBitmap(w, h, source._config);
			using (var g = SD.Graphics.FromImage(result.Image))
			{
				g.InterpolationMode = filter ? SD.Drawing2D.InterpolationMode.HighQualityBicubic : SD.Drawing2D.InterpolationMode.NearestNeighbor;
				g.Transform = new SD.Drawing2D.Matrix(t.M11, t.M12, t.M21, t.M22, t.M31 - minX, t.M32 - minY);
				g.DrawImage(source.Image, new SD.Rectangle(0, 0, width, height), new SD.Rectangle(x, y, width, height), SD.GraphicsUnit.Pixel);
			}
			return result;
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			var result = CreateBitmap(dstWidth, dstHeight, src._config);
			using (var g = SD.Graphics.FromImage(result.Image))
			{
				g.InterpolationMode = filter ? SD.Drawing2D.InterpolationMode.HighQualityBicubic : SD.Drawing2D.InterpolationMode.NearestNeighbor;
				g.DrawImage(src.Image, new SD.Rectangle(0, 0, dstWidth, dstHeight));
			}
			return result;
		}

		public sealed class Config : Java.Lang.Object
		{
			private readonly string _name;
			private Config(string name, int bytes) { _name = name; BytesPerPixel = bytes; }
			internal int BytesPerPixel { get; }
			public static readonly Config Rgb565 = new Config("RGB_565", 2);
			public static readonly Config Argb4444 = new Config("ARGB_4444", 2);
			public static readonly Config Argb8888 = new Config("ARGB_8888", 4);
			public override string ToString() { return _name; }
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			private readonly string _name;
			private CompressFormat(string name) { _name = name; }
			public static readonly CompressFormat Jpeg = new CompressFormat("JPEG");
			public static readonly CompressFormat Png = new CompressFormat("PNG");
			public static readonly CompressFormat Webp = new CompressFormat("WEBP");
			public override string ToString() { return _name; }
		}
	}

	/// <summary>Decodes image files and bytes (JPEG, PNG, GIF, BMP) into bitmaps.</summary>
	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public bool InPurgeable { get; set; }
			public bool InPreferQualityOverSpeed { get; set; }
			public Bitmap.Config InPreferredConfig { get; set; } = Bitmap.Config.Argb8888;
			public int OutWidth { get; set; } = -1;
			public int OutHeight { get; set; } = -1;
			public string OutMimeType { get; set; }
		}

		public static Bitmap DecodeFile(string pathName) { return DecodeFile(pathName, null); }

		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			if (pathName == null || !File.Exists(pathName)) return null;
			return DecodeBytes(File.ReadAllBytes(pathName), opts);
		}

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) { return DecodeByteArray(data, offset, length, null); }

		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
		{
			var bytes = new byte[length];
			Array.Copy(data, offset, bytes, 0, length);
			return DecodeBytes(bytes, opts);
		}

		public static Bitmap DecodeStream(Stream stream) { return DecodeStream(stream, null, null); }

		public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
		{
			var ms = new MemoryStream();
			stream.CopyTo(ms);
			return DecodeBytes(ms.ToArray(), opts);
		}

		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) { return DecodeResource(res, id, null); }

		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id, Options opts)
		{
			var file = Android.Content.Res.ResourceTable.Current.GetFile(id);
			return file == null ? null : DecodeFile(file, opts);
		}

		/// <summary>Null when the bytes are no image (or only the bounds were asked for).</summary>
		private static Bitmap DecodeBytes(byte[] bytes, Options opts)
		{
			Gdi.Ensure();
			SD.Image image;
			try
			{
				image = SD.Image.FromStream(new MemoryStream(bytes));
			}
			catch (ArgumentException)
			{
				return null;
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
			using (image)
			{
				if (opts != null)
				{
					opts.OutWidth = image.Width;
					opts.OutHeight = image.Height;
					opts.OutMimeType = image.RawFormat.Equals(SD.Imaging.ImageFormat.Jpeg) ? "image/jpeg"
						: image.RawFormat.Equals(SD.Imaging.ImageFormat.Png) ? "image/png"
						: image.RawFormat.Equals(SD.Imaging.ImageFormat.Gif) ? "image/gif" : "image/bmp";
					if (opts.InJustDecodeBounds) return null;
				}
				int sample = 1;
				if (opts != null && opts.InSampleSize > 1)
				{
					while (sample * 2 <= opts.InSampleSize) sample *= 2;
				}
				int w = System.Math.Max(1, image.Width / sample), h = System.Math.Max(1, image.Height / sample);
				if (opts != null)
				{
					opts.OutWidth = w;
					opts.OutHeight = h;
				}
				var result = new SD.Bitmap(w, h, SD.Imaging.PixelFormat.Format32bppArgb);
				using (var g = SD.Graphics.FromImage(result))
				{
					g.DrawImage(image, new SD.Rectangle(0, 0, w, h));
				}
				return new Bitmap(result, opts?.InPreferredConfig);
			}
		}
	}

	public class Rect : Java.Lang.Object
	{
		public Rect() { }
		public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public Rect(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width() { return Right - Left; }
		public int Height() { return Bottom - Top; }
		public int CenterX() { return (Left + Right) / 2; }
		public int CenterY() { return (Top + Bottom) / 2; }
		public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public bool Contains(int x, int y) { return x >= Left && x < Right && y >= Top && y < Bottom; }
		public void Offset(int dx, int dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
		public void Inset(int dx, int dy) { Left += dx; Right -= dx; Top += dy; Bottom -= dy; }
		public bool IsEmpty { get { return Left >= Right || Top >= Bottom; } }
		public override string ToString() { return "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")"; }
	}

	public class RectF : Java.Lang.Object
	{
		public RectF() { }
		public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Right { get; set; }
		public float Bottom { get; set; }
		public float Width() { return Right - Left; }
		public float Height() { return Bottom - Top; }
		public float CenterX() { return (Left + Right) / 2f; }
		public float CenterY() { return (Top + Bottom) / 2f; }
		public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public bool Contains(float x, float y) { return x >= Left && x < Right && y >= Top && y < Bottom; }
		public void Offset(float dx, float dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
		public void Inset(float dx, float dy) { Left += dx; Right -= dx; Top += dy; Bottom -= dy; }
		internal SD.RectangleF ToSystem() { return SD.RectangleF.FromLTRB(Left, Top, Right, Bottom); }
		public override string ToString() { return "RectF(" + Left + ", " + Top + ", " + Right + ", " + Bottom + ")"; }
	}

	/// <summary>A 2D affine transform (rotation, scale, translation), applied post or pre.</summary>
	public class Matrix : Java.Lang.Object
	{
		public Matrix() { }
		public Matrix(Matrix src) { Value = src.Value; }
		internal System.Numerics.Matrix3x2 Value { get; private set; } = System.Numerics.Matrix3x2.Identity;
		private static float Rad(float degrees) { return (float)(degrees * System.Math.PI / 180.0); }
		public bool PostRotate(float degrees) { Value = Value * System.Numerics.Matrix3x2.CreateRotation(Rad(degrees)); return true; }
		public bool PostRotate(float degrees, float px, float py) { Value = Value * System.Numerics.Matrix3x2.CreateRotation(Rad(degrees), new System.Numerics.Vector2(px, py)); return true; }
		public void Reset() { Value = System.Numerics.Matrix3x2.Identity; }
		public bool IsIdentity { get { return Value.IsIdentity; } }
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public sealed class Typeface : Java.Lang.Object
	{
		private Typeface(TypefaceStyle style) { Style = style; }
		public TypefaceStyle Style { get; }
		public static readonly Typeface Default = new Typeface(TypefaceStyle.Normal);
		public static readonly Typeface Monospace = new Typeface(TypefaceStyle.Normal);
		/// <summary>
		/// Only the style is kept and the family argument is ignored, unlike Android, whose result
		/// keeps the family's face.
		/// </summary>
		public static Typeface Create(Typeface family, TypefaceStyle style) { return new Typeface(style); }
	}

	[Flags]
	public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4 }

	public class ColorFilter : Java.Lang.Object
	{
		internal virtual SD.Imaging.ImageAttributes ToAttributes() { return null; }
	}

	/// <summary>Multiplies each colour channel by mul's and adds add's.</summary>
	public class LightingColorFilter : ColorFilter
	{
		public LightingColorFilter(int mul, int add) { Mul = mul; Add = add; }
		public int Mul { get; }
		public int Add { get; }

		internal override SD.Imaging.ImageAttributes ToAttributes()
		{
			var m = new SD.Imaging.ColorMatrix(new[]
			{
				new float[] { Color.GetRedComponent(Mul) / 255f, 0, 0, 0, 0 },
				new float[] { 0, Color.GetGreenComponent(Mul) / 255f, 0, 0, 0 },
				new float[] { 0, 0, Color.GetBlueComponent(Mul) / 255f, 0, 0 },
				new float[] { 0, 0, 0, 1, 0 },
				new float[] { Color.GetRedComponent(Add) / 255f, Color.GetGreenComponent(Add) / 255f, Color.GetBlueComponent(Add) / 255f, 0, 1 },
			});
			var attributes = new SD.Imaging.ImageAttributes();
			attributes.SetColorMatrix(m);
			return attributes;
		}
	}

	public class PorterDuffColorFilter : ColorFilter
	{
		/// <summary>
		/// The mode is dropped and the base ToAttributes gives null, so this filter changes nothing
		/// when drawn, unlike Android, which tints with the colour.
		/// </summary>
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; }
		public Color Color { get; }
	}

	public static class PorterDuff
	{
		public sealed class Mode : Java.Lang.Object
		{
			private Mode() { }
			public static readonly Mode Multiply = new Mode();
			public static readonly Mode Clear = new Mode();
		}
	}

	public class Paint : Java.Lang.Object
	{
		private Style _style = Style.Fill;

		public Paint() { }

		public Paint(PaintFlags flags) { Flags = flags; }

		public Paint(Paint paint) { Color = paint.Color; Flags = paint.Flags; StrokeWidth = paint.StrokeWidth; _style = paint._style; TextSize = paint.TextSize; ColorFilter = paint.ColorFilter; }

		public PaintFlags Flags { get; set; }

		public Color Color { get; set; } = Color.Black;

		public int Alpha { get { return Color.A; } set { Color = new Color(Color.R, Color.G, Color.B, value); } }

		public bool AntiAlias { get { return (Flags & PaintFlags.AntiAlias) != 0; } set { Flags = value ? Flags | PaintFlags.AntiAlias : Flags & ~PaintFlags.AntiAlias; } }

		public bool FilterBitmap { get { return (Flags & PaintFlags.FilterBitmap) != 0; } set { Flags = value ? Flags | PaintFlags.FilterBitmap : Flags & ~PaintFlags.FilterBitmap; } }

		public bool Dither { get; set; }

		public float StrokeWidth { get; set; }

		public float TextSize { get; set; } = 12f;

		public Typeface Typeface { get; private set; }

		public ColorFilter ColorFilter { get; private set; }

		public void SetStyle(Style style) { _style = style; }

		public Style GetStyle() { return _style; }

		public Typeface SetTypeface(Typeface typeface) { Typeface = typeface; return typeface; }

		public ColorFilter SetColorFilter(ColorFilter filter) { ColorFilter = filter; return filter; }

		public sealed class Style : Java.Lang.Object
		{
			private readonly string _name;
			private Style(string name) { _name = name; }
			public static readonly Style Fill = new Style("FILL");
			public static readonly Style Stroke = new Style("STROKE");
			public override string ToString() { return _name; }
		}

		public sealed class Cap : Java.Lang.Object
		{
			private Cap() { }
			public static readonly Cap Round = new Cap();
			public static readonly Cap Square = new Cap();
		}
	}

	/// <summary>Draws on a bitmap; a canvas with no bitmap draws nowhere.</summary>
	public class Canvas : Java.Lang.Object
	{
		private readonly Bitmap _bitmap;
		private readonly SD.Graphics _g;
		private readonly Stack<SD.Drawing2D.GraphicsState> _saved = new Stack<SD.Drawing2D.GraphicsState>();

		public Canvas() { }

		public Canvas(Bitmap bitmap)
		{
			_bitmap = bitmap;
			_g = SD.Graphics.FromImage(bitmap.Image);
		}

		public int Width { get { return _bitmap?.Width ?? 0; } }

		public int Height { get { return _bitmap?.Height ?? 0; } }

		public Bitmap Bitmap { get { return _bitmap; } }

		private static void Setup(SD.Graphics g, Paint paint)
		{
			g.SmoothingMode = paint != null && paint.AntiAlias ? SD.Drawing2D.SmoothingMode.AntiAlias : SD.Drawing2D.SmoothingMode.None;
		}

		private void Shape(Paint paint, Action<SD.Brush> fill, Action<SD.Pen> stroke)
		{
			if (_g == null) return;
			Setup(_g, paint);
			var style = paint.GetStyle();
			if (style != Paint.Style.Stroke)
			{
				using (var brush = new SD.SolidBrush(paint.Color.ToSystem())) fill(brush);
			}
			if (style != Paint.Style.Fill)
			{
				using (var pen = new SD.Pen(paint.Color.ToSystem(), System.Math.Max(1f, paint.StrokeWidth))) stroke(pen);
			}
		}

		public void DrawColor(Color color)
		{
			if (_g == null) return;
			var mode = _g.CompositingMode;
			// SourceCopy replaces the pixels, so a translucent colour is not blended, whereas
			// Android's drawColor(int) blends with SRC_OVER.
			_g.CompositingMode = SD.Drawing2D.CompositingMode.SourceCopy;
			using (var brush = new SD.SolidBrush(color.ToSystem())) _g.FillRectangle(brush, 0, 0, Width, Height);
			_g.CompositingMode = mode;
		}

		/// <summary>
		/// The mode is ignored here, so PorterDuff.Mode.Clear paints the colour instead of clearing
		/// to transparent as Android does.
		/// </summary>
		public void DrawColor(Color color, PorterDuff.Mode mode) { DrawColor(color); }

		public void DrawRect(float left, float top, float right, float bottom, Paint paint)
		{
			var r = SD.RectangleF.FromLTRB(left, top, right, bottom);
			Shape(paint, b => _g.FillRectangle(b, r), p => _g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height));
		}

		public void DrawRect(RectF rect, Paint paint) { DrawRect(rect.Left, rect.Top, rect.Right, rect.Bottom, paint); }

		public void DrawRect(Rect rect, Paint paint) { DrawRect(rect.Left, rect.Top, rect.Right, rect.Bottom, paint); }

		public void DrawOval(RectF oval, Paint paint)
		{
			var r = oval.ToSystem();
			Shape(paint, b => _g.FillEllipse(b, r), p => _g.DrawEllipse(p, r));
		}

		public void DrawCircle(float cx, float cy, float radius, Paint paint) { DrawOval(new RectF(cx - radius, cy - radius, cx + radius, cy + radius), paint); }

		public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
		{
			var r = oval.ToSystem();
			if (r.Width <= 0 || r.Height <= 0 || sweepAngle == 0) return;
			Shape(paint,
				b => { if (useCenter) _g.FillPie(b, r.X, r.Y, r.Width, r.Height, startAngle, sweepAngle); else using (var path = Arc(r, startAngle, sweepAngle)) _g.FillPath(b, path); },
				p => { if (useCenter) _g.DrawPie(p, r, startAngle, sweepAngle); else _g.DrawArc(p, r, startAngle, sweepAngle); });
		}

		private static SD.Drawing2D.GraphicsPath Arc(SD.RectangleF r, float start, float sweep)
		{
			var path = new SD.Drawing2D.GraphicsPath();
			path.AddArc(r, start, sweep);
			path.CloseFigure();
			return path;
		}

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
		{
			if (_g == null) return;
			Setup(_g, paint);
			using (var pen = new SD.Pen(paint.Color.ToSystem(), System.Math.Max(1f, paint.StrokeWidth))) _g.DrawLine(pen, startX, startY, stopX, stopY);
		}

		private void Image(Bitmap bitmap, SD.RectangleF dst, SD.RectangleF src, Paint paint)
		{
			if (_g == null) return;
			_g.InterpolationMode = paint != null && paint.FilterBitmap ? SD.Drawing2D.InterpolationMode.HighQualityBicubic : SD.Drawing2D.InterpolationMode.NearestNeighbor;
			using (var attributes = paint?.ColorFilter?.ToAttributes())
			{
				var points = new[] { new SD.PointF(dst.Left, dst.Top), new SD.PointF(dst.Right, dst.Top), new SD.PointF(dst.Left, dst.Bottom) };
				if (attributes == null) _g.DrawImage(bitmap.Image, points, src, SD.GraphicsUnit.Pixel);
				else _g.DrawImage(bitmap.Image, points, src, SD.GraphicsUnit.Pixel, attributes);
			}
		}

		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
		{
			Image(bitmap, new SD.RectangleF(left, top, bitmap.Width, bitmap.Height), new SD.RectangleF(0, 0, bitmap.Width, bitmap.Height), paint);
		}

		public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) { DrawBitmap(bitmap, src, new RectF(dst), paint); }

		public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
		{
			var s = src == null ? new SD.RectangleF(0, 0, bitmap.Width, bitmap.Height) : SD.RectangleF.FromLTRB(src.Left, src.Top, src.Right, src.Bottom);
			Image(bitmap, dst.ToSystem(), s, paint);
		}

		public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
		{
			if (_g == null) return;
			var state = _g.Save();
			var t = matrix.Value;
			_g.MultiplyTransform(new SD.Drawing2D.Matrix(t.M11, t.M12, t.M21, t.M22, t.M31, t.M32));
			DrawBitmap(bitmap, 0, 0, paint);
			_g.Restore(state);
		}

		public int Save()
		{
			if (_g != null) _saved.Push(_g.Save());
			return _saved.Count;
		}

		public void Restore()
		{
			if (_g != null && _saved.Count > 0) _g.Restore(_saved.Pop());
		}

		public void Rotate(float degrees) { _g?.RotateTransform(degrees); }

		public void Rotate(float degrees, float px, float py)
		{
			if (_g == null) return;
			_g.TranslateTransform(px, py);
			_g.RotateTransform(degrees);
			_g.TranslateTransform(-px, -py);
		}

		public void Translate(float dx, float dy) { _g?.TranslateTransform(dx, dy); }

		public void Scale(float sx, float sy) { _g?.ScaleTransform(sx, sy); }

		protected override void Dispose(bool disposing)
		{
			if (disposing) _g?.Dispose();
			base.Dispose(disposing);
		}
	}

	public class Point : Java.Lang.Object
	{
		public Point() { }
		public Point(int x, int y) { X = x; Y = y; }
		public int X { get; set; }
		public int Y { get; set; }
	}

	public class PointF : Java.Lang.Object
	{
		public PointF() { }
		public PointF(float x, float y) { X = x; Y = y; }
		public float X { get; set; }
		public float Y { get; set; }
	}
}

namespace Android.Graphics.Drawables
{
	/// <summary>Something that can be drawn; a plain Drawable draws nothing.</summary>
	public class Drawable : Java.Lang.Object
	{
		public Drawable() { }

		/// <summary>The resource it was loaded from (0 if made in code).</summary>
		public int ResourceId { get; internal set; }

		public string ResourceName { get; internal set; }

		public Rect Bounds { get; private set; } = new Rect();

		public void SetBounds(int left, int top, int right, int bottom) { Bounds = new Rect(left, top, right, bottom); }

		public virtual int IntrinsicWidth { get { return -1; } }

		public virtual int IntrinsicHeight { get { return -1; } }

		public int Alpha { get; set; } = 255;

		public ColorFilter ColorFilter { get; private set; }

		public void SetColorFilter(ColorFilter filter) { ColorFilter = filter; }

		public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = new PorterDuffColorFilter(color, mode); }

		public void ClearColorFilter() { ColorFilter = null; }

		public virtual void Draw(Canvas canvas) { }

		/// <summary>
		/// Always true here, whereas Android returns true only when the new state changed how the
		/// drawable looks.
		/// </summary>
		public bool SetState(int[] stateSet) { State = stateSet; return true; }

		public int[] State { get; private set; } = new int[0];

		public Drawable Current { get { return this; } }

		public override string ToString() { return ResourceName != null ? GetType().Name + " @drawable/" + ResourceName : GetType().Name; }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable() { }

		public BitmapDrawable(Android.Content.Res.Resources res) { }

		public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

		public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }

		public Bitmap Bitmap { get; protected set; }

		public override int IntrinsicWidth { get { return Bitmap == null || Bitmap.IsRecycled ? -1 : Bitmap.Width; } }

		public override int IntrinsicHeight { get { return Bitmap == null || Bitmap.IsRecycled ? -1 : Bitmap.Height; } }

		public override void Draw(Canvas canvas)
		{
			if (Bitmap == null || Bitmap.IsRecycled) return;
			// The drawable's Alpha and ColorFilter are not applied here, unlike Android's
			// BitmapDrawable.
			canvas.DrawBitmap(Bitmap, null, new RectF(Bounds), new Paint(PaintFlags.FilterBitmap));
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable() { }

		public ColorDrawable(Color color) { Color = color; }

		public Color Color { get; set; }

		public override void Draw(Canvas canvas)
		{
			canvas.DrawRect(Bounds, new Paint { Color = Color });
		}

		public override string ToString() { return "ColorDrawable " + Color; }
	}

	/// <summary>Chooses a drawable by view state (pressed, selected...); the last added whose states all match, else the first state-less one.</summary>
	public class StateListDrawable : Drawable
	{
		private readonly List<(int[] States, Drawable Drawable)> _states = new List<(int[], Drawable)>();

		public void AddState(int[] stateSet, Drawable drawable) { _states.Add((stateSet ?? new int[0], drawable)); }

		public Drawable GetStateDrawable(int[] viewState)
		{
			foreach (var s in _states)
			{
				if (s.States.All(id => id > 0 ? viewState.Contains(id) : !viewState.Contains(-id))) return s.Drawable;
			}
			return null;
		}

		public override void Draw(Canvas canvas)
		{
			var d = GetStateDrawable(State);
			if (d == null) return;
			d.SetBounds(Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom);
			d.Draw(canvas);
		}
	}

	/// <summary>Frames shown one after another while running (frames move on with the UI loop).</summary>
	public class AnimationDrawable : Drawable
	{
		private readonly List<(Drawable Frame, int Duration)> _frames = new List<(Drawable, int)>();
		private int _run;

		public bool OneShot { get; set; }

		public bool IsRunning { get; private set; }

		public int CurrentFrame { get; private set; }

		public void AddFrame(Drawable frame, int duration) { _frames.Add((frame, duration)); }

		public void Start()
		{
			if (IsRunning) return;
			IsRunning = true;
			int run = ++_run;
			Next(run);
		}

		private void Next(int run)
		{
			if (_frames.Count == 0) return;
			new Android.OS.Handler(Android.OS.Looper.MainLooper).PostDelayed(() =>
			{
				if (run != _run || !IsRunning) return;
				if (CurrentFrame + 1 >= _frames.Count && OneShot) { IsRunning = false; return; }
				CurrentFrame = (CurrentFrame + 1) % _frames.Count;
				Next(run);
			}, System.Math.Max(1, _frames[CurrentFrame].Duration));
		}

		public void Stop()
		{
			IsRunning = false;
			_run++;
		}

		public override void Draw(Canvas canvas)
		{
			if (_frames.Count == 0) return;
			var f = _frames[CurrentFrame].Frame;
			f.SetBounds(Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom);
			f.Draw(canvas);
		}
	}

	public interface IAnimatable
	{
		void Start();
		void Stop();
		bool IsRunning { get; }
	}
}
