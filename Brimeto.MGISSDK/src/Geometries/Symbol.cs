/*
 * Serializes symbols into blobs marked "SY" that hold a version, a type code and then subclass
 * content. ConvertFromBinary rebuilds the right subclass through Create and lets it read its own
 * content. Equals compares two symbols by serializing both and comparing the bytes.
 */
using System;
using System.IO;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Geometries
{
	public abstract class Symbol
	{
		/// <summary>
		/// Blob version. ConvertFromBinary rejects any other stored value.
		/// </summary>
		private const ushort _version = 1001;
		private const string SymbolBlobMark = "SY";

		internal abstract SymbolType SymbolType
		{
			get;
		}

		public abstract Symbol Clone();
		internal abstract void WriteContentToBinary(BlobWriter blobWriter);
		internal abstract void ReadContentFromBinary(BlobReader blobReader);

		public void ConvertToBinary(Stream writeToMe)
		{
			if (writeToMe == null)
				throw new InvalidInputParameterException("writeToMe cannot be null.");

			// First create a BlobWrite to indicate that data stream is for Symbol wrapper object
			BlobWriter blobWriter = new BlobWriter(SymbolBlobMark, writeToMe);
			// Version
			blobWriter.WriteUInt16(_version);
			// The type code is stored as a UInt16 and mapped back through Create when reading.
			blobWriter.WriteUInt16((ushort)SymbolType);
			WriteContentToBinary(blobWriter);
			blobWriter.Finish();
		}

		public static Symbol ConvertFromBinary(Stream bytes)
		{
			Symbol symbol = null;
			BlobReader blobReader = new BlobReader(bytes);

			uint blobLength = blobReader.ReadUInt32();
			// A zero length means no symbol was stored, and the method returns null without
			// reading further.
			if (blobLength != 0)
			{
				string mark = blobReader.ReadMark();
				if (mark != SymbolBlobMark) throw new InvalidBlobFormatException("Symbol");

				ushort version = blobReader.ReadUInt16();
				if (version != _version) throw new InvalidBlobVersionException("Symbol");

				int symbolType = blobReader.ReadUInt16();
				// Unknown type codes make Create throw before any content is read.
				symbol = Create((SymbolType)symbolType);
				symbol.ReadContentFromBinary(blobReader);
			}
			return symbol;
		}

		/// <summary>
		/// Symbols are equal when their complete blobs, including version and type header, match
		/// byte for byte. So two symbols of different subclasses never compare equal.
		/// </summary>
		public bool Equals(Symbol symbol)
		{
			if (symbol == null)
			{
				return false;
			}

			MemoryStream myStream = new MemoryStream();
			this.ConvertToBinary(myStream);
			byte[] byte1 = myStream.ToArray();
			MemoryStream streamToCompare = new MemoryStream();
			symbol.ConvertToBinary(streamToCompare);
			byte[] byte2 = streamToCompare.ToArray();

			if (byte1.Length != byte2.Length)
				return false;

			for (int i = 0; i < byte1.Length; i++)
			{
				if (byte1[i] != byte2[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Maps each stored type code to an empty instance. Any other value throws.
		/// </summary>
		internal static Symbol Create(SymbolType symbolType)
		{
			switch (symbolType)
			{
				case SymbolType.Image:
					return new ImageSymbol();
				case SymbolType.Font:
					return new FontSymbol();
				case SymbolType.Marker:
					return new MarkerSymbol();
				case SymbolType.Line:
					return new LineSymbol();
				case SymbolType.Polygon:
					return new PolygonSymbol();
				case SymbolType.Multi:
					return new MultiSymbol();
				default:
					throw new System.Exception("Unknown or invalid symbol type.");
			}
		}

	}
}
