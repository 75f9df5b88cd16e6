/*
 * Builds and parses a save container in an in-memory stream. Writers append sections wrapped in
 * fixed four-byte start and end markers, and readers find those markers to recover byte ranges and
 * strings. All methods share the one Stream and its Position. Each Append call first seeks to the
 * end, while searches start at a given offset and leave Position just past what they matched.
 * GetRange relies on that to find an end marker after its start marker. AppendBlock wraps another
 * helper's bytes under a name, so one helper can build the headers, block data and child data that
 * a second helper stores as a named block.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;

namespace Game.Save {
	public class CMemoryStreamHelper {
		// =======================================================
		// =======================================================
		// Stream
		public MemoryStream Stream = null;

		/// <summary>
		/// Replaces any current stream with an empty one that starts with 65536 bytes of capacity
		/// and can still grow. For writing, the BOM goes first so CheckUTF8Bom accepts the result
		/// on read.
		/// </summary>
		public bool InitNewStream( bool bForWrite = false ) {
			Stream = new MemoryStream( 65536 );

			if( bForWrite ) {
				WriteUTF8Bom();
			}

			return (Stream!=null);
		}

		/// <summary>
		/// Returns zero when no stream exists, so GetBuffer and AppendBlock can check before
		/// touching Stream.
		/// </summary>
		public long Length {
			get {
				if( Stream == null ) return 0;
				return Stream.Length;
			}
		}

		// =======================================================
		// =======================================================
		private byte[] GetBuffer() {
			// MemoryStream.GetBuffer returns the whole backing array, which is usually longer than
			// Length, so callers copy only Length bytes.
			if( Length <= 0 ) {
				return new byte[0];
			}
			return Stream.GetBuffer();
		}

		private byte[] Utf8Bom = {0xef, 0xbb, 0xbf };
		private void WriteUTF8Bom() {
			if( Stream==null ) return;

			// Writes at offset 0. On a fresh stream the mark becomes the prefix; on a filled one
			// it overwrites the first three bytes.
			Stream.Position = 0;
			for( int i = 0; i < Utf8Bom.Length; ++i ) {
				Stream.WriteByte( Utf8Bom[i] );
			}
		}

		public bool CheckUTF8Bom() {
			if( Stream==null ) return false;

			// Rewinds to 0 and compares the first three bytes; on success Position is left just
			// past the mark.
			Stream.Position = 0;
			if( Stream.Length < Utf8Bom.Length ) {
				return false;
			}

			for( int i = 0; i < Utf8Bom.Length; ++i ) {
				if( Stream.ReadByte() != Utf8Bom[i] ) {
					return false;
				}
			}
			return true;
		}

		// =======================================================
		// =======================================================

		private byte[] BlockStart = { 0x21, 0x42, 0x53, 0x3c };
		/// <summary>
		/// Markers come in start/end pairs for blocks, headers, block data and child data. HashTag
		/// and DataTag split a child entry into name, hash and data. SearchTag rejects any marker
		/// shorter than four bytes.
		/// </summary>
		private byte[] BlockEnd = { 0x3e, 0x42, 0x45, 0x21 };

		private byte[] HeaderStart = { 0x21, 0x48, 0x53, 0x3c };
		private byte[] HeaderEnd = { 0x3e, 0x48, 0x45, 0x21 };

		private byte[] BlockDataStart = { 0x21, 0x44, 0x53, 0x3c };
		private byte[] BlockDataEnd = { 0x3e, 0x44, 0x45, 0x21 };

		private byte[] ChildDataStart = { 0x21, 0x43, 0x53, 0x3c };
		private byte[] ChildDataEnd = { 0x3e, 0x43, 0x45, 0x21 };

		private byte[] HashTag = { 0x21, 0x48, 0x54, 0x21 };
		private byte[] DataTag = { 0x21, 0x44, 0x54, 0x21 };

		// =======================================================
		public class StreamRange {
			/// <summary>
			/// start is inclusive and end exclusive: Length() is end - start, and GetByteRange
			/// reads exactly that many bytes from start.
			/// </summary>
			public long start = 0;
			public long end = 0;

			public long Length() { return end - start; }

			public string ToString() {
				return "Range: " + start.ToString() + " - " + end.ToString();
			}
		};
		// =======================================================
		public class BlockRange {
			public StreamRange range = new StreamRange();
			public string name = "";
		};

		// =======================================================
		public bool AppendBlock( CMemoryStreamHelper _stream, string _name ) {
			// Writes the block start marker, a line feed, the UTF-8 name, a line feed, the other
			// helper's bytes, the block end marker and a line feed. A null or empty _stream gives
			// a block that holds only its name.
			if( string.IsNullOrEmpty( _name ) ) {
				return false;
			}
			long blockLength = 0;
			if( _stream != null ) {
				blockLength = _stream.Length;
			}
			Stream.Position = Stream.Length;

			Stream.Write( BlockStart, 0, BlockStart.Length );
			Stream.WriteByte( (byte)10 );

			byte[] data = Encoding.UTF8.GetBytes( _name );
			Stream.Write( data, 0, data.Length );
			Stream.WriteByte( (byte)10 );

			if( blockLength > 0 ) {
				// Copies blockLength bytes, not the whole array GetBuffer exposes.
				Stream.Write( _stream.GetBuffer(), 0, (int)blockLength );
			}
			Stream.Write( BlockEnd, 0, BlockEnd.Length );
			Stream.WriteByte( (byte)10 );
			return true;
		}

		// =======================================================
		// =======================================================
		public bool AppendHeader( ref string _headerData ) {
			// The text sits directly between its markers with no line feed inside, so reading
			// between them returns it unchanged; the ref string is only read.
			if( Stream == null || string.IsNullOrEmpty( _headerData ) ) {
				return false;
			}
			Stream.Position = Stream.Length;

			Stream.Write( HeaderStart, 0, HeaderStart.Length );
			byte[] data = Encoding.UTF8.GetBytes( _headerData );
			Stream.Write( data, 0, data.Length );
			Stream.Write( HeaderEnd, 0, HeaderEnd.Length );
			Stream.WriteByte( (byte)10 );
			return true;
		}
		public bool AppendBlockData( ref string _blockData ) {
			if( Stream == null || string.IsNullOrEmpty( _blockData ) ) {
				return false;
			}
			Stream.Position = Stream.Length;

			Stream.Write( BlockDataStart, 0, BlockDataStart.Length );
			byte[] data = Encoding.UTF8.GetBytes( _blockData );
			Stream.Write( data, 0, data.Length );
			Stream.Write( BlockDataEnd, 0, BlockDataEnd.Length );
			Stream.WriteByte( (byte)10 );
			return true;
		}

		public bool AppendBlockChildData( string _name, ref string _hash, ref string _childData ) {
			// Writes the child start marker, the name, a line feed, HashTag, the hash, DataTag, a
			// line feed, the data, a line feed, the child end marker and a line feed. All three
			// strings must be non-empty, as GetChildDatas also requires.
			if( Stream == null || string.IsNullOrEmpty( _name ) || string.IsNullOrEmpty( _hash ) || string.IsNullOrEmpty( _childData ) ) {
				return false;
			}
			byte[] data = null;
			Stream.Position = Stream.Length;

			Stream.Write( ChildDataStart, 0, ChildDataStart.Length );

			data = Encoding.UTF8.GetBytes( _name );
			Stream.Write( data, 0, data.Length );
			Stream.WriteByte( (byte)10 );

			Stream.Write( HashTag, 0, HashTag.Length );
			data = Encoding.UTF8.GetBytes( _hash );
			Stream.Write( data, 0, data.Length );
			Stream.Write( DataTag, 0, DataTag.Length );
			Stream.WriteByte( (byte)10 );

			data = Encoding.UTF8.GetBytes( _childData );
			Stream.Write( data, 0, data.Length );
			Stream.WriteByte( (byte)10 );

			Stream.Write( ChildDataEnd, 0, ChildDataEnd.Length );
			Stream.WriteByte( (byte)10 );
			return true;
		}

		// =======================================================
		// =======================================================
		private long SearchTag( ref byte[] tag, bool bReturnStart ) {
			// Scans byte by byte from the current Position. It returns the tag's first offset when
			// bReturnStart is set, otherwise the offset just after the tag; it returns
			// long.MinValue when the tag is not found, and callers test for that with < 0.
			// Example: a four-byte tag at offset 10 gives 10 or 14.
			if( Stream==null ) {
				return long.MinValue;
			}
			if( tag == null ) {
				return long.MinValue;
			}
			if( tag.Length < 4 ) {
				Debug.LogError( "tag must be at least 4 bytes long !!!!" );
				return long.MinValue;
			}
			if( Stream.Position >= Stream.Length ) {
				return long.MinValue;
			}
			long maxItr = Stream.Length - Stream.Position;
			long startPos = Stream.Position;

			for( long itr = 0; itr < maxItr; ++itr ) {
				if( Stream.ReadByte() == tag[0] ) {
					startPos = Stream.Position - 1;

					if( maxItr >= tag.Length ) {
						bool bFoundTag = true;
						for( int tItr = 1; tItr < tag.Length && bFoundTag; ++tItr ) {
							if( Stream.ReadByte() != tag[tItr] ) {
								bFoundTag = false;
							}
						}
						if( bFoundTag == true ) {
							if( bReturnStart ) {
								return startPos;
							} else if( startPos + tag.Length > Stream.Length ) {
								return Stream.Length;
							} else {
								return startPos + tag.Length;
							}
						} else {
							// After a partial match, scanning resumes one byte past the candidate,
							// so overlapping occurrences are still found.
							Stream.Position = startPos + 1;
						}
					}
				}
			}
			return long.MinValue;
		}

		// =======================================================
		public List<BlockRange> CalcBlockRanges( string _FileName ) {
			// Walks the stream from 0, collecting each block's content range and trimmed name. The
			// next search starts at the previous block's end, which is the offset of its end
			// marker, so the search moves on to the following block. Name failures are only logged
			// and the block is added anyway.
			List<BlockRange> blocks = new List<BlockRange>();
			if( Stream == null ) {
				return blocks;
			}
			StreamRange blockRange = new StreamRange();
			StreamRange nameRange = new StreamRange();
			for( long pos = 0; GetNextBlockRange( ref blockRange, pos, _FileName ); pos = blockRange.end ) {
				if( !GetNextBlockNameRange( ref nameRange, pos, _FileName ) ) {
					Debug.LogError( "CBlockHandlerCore->ImportFromStream Cant Fetch BlockName in  File: " + _FileName );
				}
				string name = GetBlockNameAsString( nameRange );
				if( string.IsNullOrEmpty( name ) ) {
					Debug.LogError( "CBlockHandlerCore->ImportFromStream Extracted BlockName is 0 or empty in  File: " + _FileName );
				}

				BlockRange currSubBlock = new BlockRange();
				currSubBlock.range.start = blockRange.start;
				currSubBlock.range.end = blockRange.end;
				currSubBlock.name = name;
				blocks.Add( currSubBlock );
			}
			return blocks;
		}

		// =======================================================
		// =======================================================
		public bool GetRange( ref StreamRange _range, long _position, ref byte[] _start, bool _bStartOnStart, ref byte[] _endTag, bool bEndOnStart, string _Name, string _EndDesc ) {
			// Searches from _position for _start, then for _endTag from where that match left
			// Position. Each bool chooses the tag's first byte or the byte after it, so a
			// false/true pair yields only the bytes between the markers. When a marker is missing
			// it returns false and leaves _range untouched.
			if( Stream == null ) {
				return false;
			}
			if( _position < 0 || _position >= Stream.Length ) {
				return false;
			}
			Stream.Position = _position;

			long startPos = SearchTag( ref _start, _bStartOnStart );
			if( startPos < 0 ) {
				return false;
			}

			long endPos = SearchTag( ref _endTag, bEndOnStart );
			if( endPos < 0 ) {
				Debug.LogError( "GetBlockRange End Missing for " + _Name + " - EndDesc: " + _EndDesc );
				return false;
			}
			_range.start = startPos;
			_range.end = endPos;

			return true;
		}

		// =======================================================
		// =======================================================
		public bool GetNextBlockRange( ref StreamRange _range, long _position, string _Name ) {
			return GetRange( ref _range, _position, ref BlockStart, false, ref BlockEnd, true, _Name, "Block" );
		}
		/// <summary>
		/// The range runs from just after the block start marker to the next header start marker,
		/// so it covers the name and its line feeds, which GetBlockNameAsString trims.
		/// </summary>
		public bool GetNextBlockNameRange( ref StreamRange _range, long _position, string _Name ) {
			return GetRange( ref _range, _position, ref BlockStart, false, ref HeaderStart, true, _Name, "BlockName" );
		}
		public bool GetNextHeaderRange( ref StreamRange _range, long _position, string _Name ) {
			return GetRange( ref _range, _position, ref HeaderStart, false, ref HeaderEnd, true, _Name, "Header" );
		}
		public bool GetNextBlockDataRange( ref StreamRange _range, long _position, string _Name ) {
			return GetRange( ref _range, _position, ref BlockDataStart, false, ref BlockDataEnd, true, _Name, "BlockData" );
		}
		public bool GetNextChildDataRange( ref StreamRange _range, long _position, string _Name ) {
			// This range starts at the child start marker itself, because GetChildDatas searches
			// for that marker again from _range.start.
			return GetRange( ref _range, _position, ref ChildDataStart, true, ref ChildDataEnd, true, _Name, "ChildData" );
		}

		// =======================================================
		// =======================================================
		public byte[] GetByteRange( StreamRange _range ) {
			// Returns an empty array for a null stream or range, a length of zero or less, or a
			// range past Length. Otherwise it copies byte by byte and leaves Position at
			// _range.end.
			if( Stream == null || _range == null ) { return new byte[0]; }
			var length = _range.Length();
			if( length <= 0 ) {
				return new byte[0];
			}
			if( _range.start > Stream.Length || _range.end > Stream.Length ) {
				return new byte[0];
			}
			Stream.Position = _range.start;
			byte[] outData = new byte[length];
			for( long itr = 0; itr < length; ++itr ) {
				outData[itr] = (byte)Stream.ReadByte();
			}
			return outData;
		}
		
		// =======================================================
		// =======================================================
		public string GetBlockNameAsString( StreamRange _range ) {
			byte[] nameDat = GetByteRange( _range );
			if( nameDat.Length == 0 ) {
				return "";
			}
			// Trimming whitespace at both ends removes the line feeds the Append methods write
			// around names and data.
			return CSaveHelper.UTF8BytesToString( ref nameDat ).TrimStart( new char[] { ' ', '\t', '\r', '\n' } ).TrimEnd( new char[] { ' ', '\t', '\r', '\n' } );
		}
		
		// =======================================================
		public string GetRangeAsString( StreamRange _range ) {
			byte[] rangeDat = GetByteRange( _range );
			if( rangeDat.Length == 0 ) {
				return "";
			}
			// Untrimmed, so the hash comes back exactly as written between its tags.
			return CSaveHelper.UTF8BytesToString( ref rangeDat );
		}
		
		// =======================================================
		// =======================================================
		public bool GetChildDatas( StreamRange _range, ref string _name, ref string _hash, ref string _data ) {
			// Expects a range from GetNextChildDataRange. Each part is searched from _range.start:
			// the name ends at HashTag, the hash runs from HashTag to DataTag, and the data runs
			// from DataTag to the child end marker. Each part must end inside _range. The incoming
			// _name only labels log messages.
			StreamRange nameRange = new StreamRange();
			if( !GetRange( ref nameRange, _range.start, ref ChildDataStart, false, ref HashTag, true, _name, "BlockDataName" ) )  {
				return false;
			}
			if( nameRange.start > _range.end || nameRange.end > _range.end ) {
				Debug.LogError( "GetChildDatas HashTag Missing while outside of Range " + _name + " - EndDesc: BlockDataName" );
				return false;
			}
			// ---------------------------
			StreamRange hashRange = new StreamRange();
			if( !GetRange( ref hashRange, _range.start, ref HashTag, false, ref DataTag, true, _name, "BlockDataHash" ) ) {
				return false;
			}
			if( hashRange.start > _range.end || hashRange.end > _range.end ) {
				Debug.LogError( "GetChildDatas DataTag Missing while outside of Range " + _name + " - EndDesc: BlockDataHash" );
				return false;
			}
			// ---------------------------
			StreamRange dataRange = new StreamRange();
			if( !GetRange( ref dataRange, _range.start, ref DataTag, false, ref ChildDataEnd, true, _name, "BlockDataJSON" ) ) {
				return false;
			}
			if( dataRange.start > _range.end || dataRange.end > _range.end ) {
				Debug.LogError( "GetChildDatas ChildDataEnd Missing while outside of Range " + _name + " - EndDesc: BlockDataJSON" );
				return false;
			}

			_name = GetBlockNameAsString( nameRange );
			_hash = GetRangeAsString( hashRange );
			_data = GetBlockNameAsString( dataRange );


			// When these checks fail, the ref parameters already hold the extracted values.
			if( string.IsNullOrEmpty( _name ) ) {
				Debug.LogError( "GetChildDatas Name Length is 0 " + _name );
				return false;
			}
			if( string.IsNullOrEmpty( _hash ) ) {
				Debug.LogError( "GetChildDatas Hash Length is 0 " + _name );
				return false;
			}
			if( string.IsNullOrEmpty( _data ) ) {
				Debug.LogError( "GetChildDatas Data Length is 0 " + _name );
				return false;
			}

			return true;
		}
	}
}
