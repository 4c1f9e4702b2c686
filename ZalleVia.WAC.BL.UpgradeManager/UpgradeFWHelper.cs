/*
 * Base for firmware writers: ProgramFlash reads each region from the package at the subclass's
 * UpdatePackageStartIndex plus the region offset. It sends the region in chunks of at most 256
 * bytes through the subclass's flash command. A static running byte count grows after each chunk
 * and is raised through the static BytesTransfered event. Only ResetBytesTransfered clears that
 * count.
 */
using System;
using System.IO;
using ZalleVia.WAC.BL.WACCommands;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.UpgradeManager
{
	public abstract class UpgradeFWHelper
	{
		public static event Action<int> BytesTransfered;

		private static int _bytesTransfered = 0;
		private static int _xferMaxSize = 256;
		protected string _filename;
		private EmbeddedFwType _embeddedFwType;

		public static void ResetBytesTransfered()
		{
			_bytesTransfered = 0;
		}

		private void FireBytesTranfered(int addedBytes)
		{
			_bytesTransfered += addedBytes;
			if (BytesTransfered != null)
			{
				BytesTransfered(_bytesTransfered);
			}
		}
		
		public UpgradeFWHelper(string filename, EmbeddedFwType embeddedFwType)
		{
			_filename = filename;
			_embeddedFwType = embeddedFwType;
		}

		/// <summary>
		/// offsets and sizes are indexed together, so sizes needs at least as many entries as
		/// offsets; each region's offset is also passed to the flash command as currentFlashOffset.
		/// </summary>
		protected void ProgramFlash(string filename, int[] offsets, int[] sizes)
		{
			int iRegion;
			for (iRegion = 0; iRegion < offsets.Length; iRegion++)
			{
				byte[] buffer;
				FillBuffer(offsets[iRegion], sizes[iRegion], filename, out buffer);
				XFerBuffer(ref buffer, offsets[iRegion]);
				VerifyTransfer();
			}
		}

		internal abstract int UpdatePackageStartIndex
		{
			get;
		}

		private void XFerBuffer(ref byte[] buffer, int currentFlashOffset)
		{
			// A 600-byte buffer gives 2 full 256-byte chunks and an 88-byte tail; a 0x3A600-byte
			// region divides into exactly 934 chunks, so no tail is sent.
			int fullChunks = buffer.Length / _xferMaxSize;
			int leftOverBytes = buffer.Length % _xferMaxSize;
			int currentOffsetFileStream = 0;
			int iXfer;
			for (iXfer = 0; iXfer < fullChunks; iXfer++)
			{
				// The flash offset stays at the region start for every chunk; only the buffer
				// offset advances, by 256 each time.
				GetFlashCommand().Execute(ref buffer, currentFlashOffset, currentOffsetFileStream, _xferMaxSize);
				FireBytesTranfered(_xferMaxSize);
				currentOffsetFileStream += _xferMaxSize;
			}
			if (leftOverBytes != 0)
			{
				GetFlashCommand().Execute(ref buffer, currentFlashOffset, currentOffsetFileStream, leftOverBytes);
				FireBytesTranfered(leftOverBytes);
			}
		}

		internal abstract ProgramFlashCommand GetFlashCommand();

		private void FillBuffer(int offset, int size, string filename, out byte[] buffer)
		{
            // A missing package throws FileNotFoundException.
            using (var inputFileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    buffer = new byte[size];
                    var fileLength = inputFileStream.Length;
                    // The position is absolute in the file: for the host helper, offset 0x5000
                    // reads from 0x245000.
                    inputFileStream.Position = UpdatePackageStartIndex + offset;
                    inputFileStream.Read(buffer, 0, size);
                }
                finally
                {
                    inputFileStream.Close();
                }
            }
		}
		private void VerifyTransfer()
		{
			LogHelpers.LogVerbose("Verify transfer of region (not implemented yet)");
		}
	}
}
