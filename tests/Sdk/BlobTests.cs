using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Utilities;
using Xunit;

namespace Tests.Sdk
{
    // The geometry model and the binary blob round trip of geometries and symbols.
    public class BlobTests
    {
        static MemoryStream Blob(System.Action<Stream> write)
        {
            MemoryStream stream = new MemoryStream();
            write(stream);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void GeometriesSurviveTheBlobRoundTrip()
        {
            List<Coordinate> line = new List<Coordinate> { new Coordinate(0.1, 0.2, 10), new Coordinate(0.3, 0.4, 20), new Coordinate(0.5, 0.6, 30) };
            Geometry read = Geometry.ConvertFromBinary(Blob(Geometry.Create(GeometryType.Line, line).ConvertToBinary));
            Assert.IsType<LineGeometry>(read);
            Assert.True(read.HasZ);
            Assert.Equal(line, read.GetCoordinates());

            PolygonGeometry square = (PolygonGeometry)Geometry.Create(GeometryType.Polygon,
                new List<Coordinate> { new Coordinate(0, 0), new Coordinate(2, 0), new Coordinate(2, 2), new Coordinate(0, 2) });
            PolygonGeometry polygon = (PolygonGeometry)Geometry.ConvertFromBinary(Blob(square.ConvertToBinary));
            Assert.False(polygon.HasZ);
            Assert.Equal(square.GetCoordinates(), polygon.GetCoordinates());
            Assert.False(polygon.GetCoordinates()[0].HasZ);

            Geometry point = Geometry.ConvertFromBinary(Blob(new PointGeometry(1, 2).ConvertToBinary));
            Assert.Equal(new Coordinate(1, 2), ((PointGeometry)point).Coordinate);
        }

        [Fact]
        public void PolygonRulesPointInsideClosingAndBoundingBox()
        {
            PolygonGeometry square = (PolygonGeometry)Geometry.Create(GeometryType.Polygon,
                new List<Coordinate> { new Coordinate(0, 0), new Coordinate(2, 0), new Coordinate(2, 2), new Coordinate(0, 2) });
            Assert.True(square.IsPointInside(new Coordinate(1, 1)));
            Assert.False(square.IsPointInside(new Coordinate(3, 1)));
            Assert.False(square.IsClosed());
            square.Close();
            Assert.True(square.IsClosed());
            Assert.Equal(5, square.GetCoordinates().Count);
            WorldRectangle box = square.BoundingBox;
            Assert.Equal(new[] { 0.0, 0, 2, 2 }, new[] { box.MinX, box.MinY, box.MaxX, box.MaxY });
            Assert.True(square.IntersectsWith(new WorldRectangle(1.5, 1.5, 3, 3)));
            Assert.False(square.IntersectsWith(new WorldRectangle(3, 3, 4, 4)));
            Assert.False(Geometry.Create(GeometryType.Line, new List<Coordinate> { new Coordinate(0, 0) }).IsValid);
        }

        [Fact]
        public void BlobsWithAnotherMarkOrVersionAreRefused()
        {
            MemoryStream symbolBlob = Blob(new LineSymbol(Color.Red, 3).ConvertToBinary);
            Assert.Throws<InvalidBlobFormatException>(() => Geometry.ConvertFromBinary(symbolBlob));

            byte[] bytes = Blob(new PointGeometry(1, 2).ConvertToBinary).ToArray();
            bytes[8] ^= 1; // the version follows the length and the two mark characters
            Assert.Throws<InvalidBlobVersionException>(() => Geometry.ConvertFromBinary(new MemoryStream(bytes)));

            // A zero length is "no symbol".
            Assert.Null(Symbol.ConvertFromBinary(new MemoryStream(new byte[4])));
        }

        [Fact]
        public void ColourSymbolsSurviveTheBlobRoundTrip()
        {
            LineSymbol line = new LineSymbol(Color.FromArgb(255, 10, 20, 30), 3);
            LineSymbol readLine = (LineSymbol)Symbol.ConvertFromBinary(Blob(line.ConvertToBinary));
            Assert.Equal(line.LineColor.ToArgb(), readLine.LineColor.ToArgb());
            Assert.Equal(3, readLine.LineWidth);
            Assert.True(line.Equals(readLine));

            MarkerSymbol marker = new MarkerSymbol(MarkerType.Circle, 7, Color.Blue, true, Color.Black);
            Assert.True(marker.Equals(Symbol.ConvertFromBinary(Blob(marker.ConvertToBinary))));
            Assert.False(marker.Equals(new MarkerSymbol(MarkerType.Circle, 8, Color.Blue, true, Color.Black)));
        }

        [Fact]
        public void ImageSymbolCarriesARealPng()
        {
            Bitmap bitmap = new Bitmap(3, 2);
            bitmap.SetPixel(0, 0, Color.FromArgb(255, 200, 10, 20));
            bitmap.SetPixel(2, 1, Color.FromArgb(255, 0, 0, 255));
            ImageSymbol symbol = new ImageSymbol(bitmap, 45.0, true, Color.White);

            byte[] blob = Blob(symbol.ConvertToBinary).ToArray();
            ImageSymbol read = (ImageSymbol)Symbol.ConvertFromBinary(new MemoryStream(blob));

            Bitmap image = Assert.IsType<Bitmap>(read.Image);
            Assert.Equal(3, image.Width);
            Assert.Equal(2, image.Height);
            Assert.Equal(Color.FromArgb(255, 200, 10, 20).ToArgb(), image.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), image.GetPixel(2, 1).ToArgb());
            Assert.Equal(45.0, read.Orientation);
            Assert.True(read.DrawTransparent);
            Assert.Equal(Color.White.ToArgb(), read.TransparentColor.ToArgb());

            // A symbol of an AlphaImage writes its pixels, alpha included.
            Bitmap glass = new Bitmap(2, 2);
            glass.SetPixel(1, 0, Color.FromArgb(128, 0, 255, 0));
            ImageSymbol alphaSymbol = new ImageSymbol(new AlphaImage(glass), 30.0);
            read = (ImageSymbol)Symbol.ConvertFromBinary(new MemoryStream(Blob(alphaSymbol.ConvertToBinary).ToArray()));
            Assert.Equal(Color.FromArgb(128, 0, 255, 0).ToArgb(), ((Bitmap)read.Image).GetPixel(1, 0).ToArgb());
            Assert.Equal(30.0, read.Orientation);
        }
    }
}
