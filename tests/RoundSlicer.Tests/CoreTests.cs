/*
 * xUnit tests that reach the sharer and the eraser held by FormMain through reflection on its
 * private fields, and run them against seeded random files in a temporary directory for each
 * instance. They check round trips with duplicate and surplus parts, the failure with too few
 * parts, erasure, cancellation, empty input and the final progress figures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RoundSlicer.App;
using RoundSlicer.Core;
using Xunit;

namespace RoundSlicer.Tests
{
	/// <summary>
	/// Runs the plug-ins that FormMain decrypts and loads in its constructor.
	/// </summary>
	public class CoreTests : IDisposable
	{
		private readonly FormMain m_form = new FormMain();
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own directory, which
		/// Dispose removes with all its contents.
		/// </summary>
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public CoreTests()
		{
			Directory.CreateDirectory(m_dir);
		}

		public void Dispose()
		{
			m_form.Dispose();
			Directory.Delete(m_dir, true);
		}

		/// <summary>
		/// Returns the object that FormMain itself holds, so event handlers attached through it
		/// stay attached for the rest of the test.
		/// </summary>
		private T Field<T>(string name)
		{
			return (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_form);
		}

		private SecretSharer Sharer
		{
			get { return Field<SecretSharer>("m_secretSharer"); }
		}

		private Eraser Eraser
		{
			get { return Field<Eraser>("m_eraser"); }
		}

		private string WriteFile(string name, int length)
		{
			var data = new byte[length];
			// Seeding with the length makes the contents repeatable for a given size.
			new Random(length).NextBytes(data);
			var path = Path.Combine(m_dir, name);
			File.WriteAllBytes(path, data);
			return path;
		}

		private string[] Split(string inPath, int count, int threshold)
		{
			var parts = new string[count];
			for (int i = 0; i < count; i++)
			{
				// Part names append _1.part, _2.part and so on to the input path, in the order
				// that gives each part its x.
				parts[i] = string.Format("{0}_{1}.part", inPath, i + 1);
			}
			Sharer.Split(parts, inPath, threshold);
			return parts;
		}

		[Fact]
		public void AnyThresholdDistinctPartsRebuildTheFile()
		{
			var inPath = WriteFile("secret.bin", 3000);
			var parts = Split(inPath, 5, 3);
			var outPath = Path.Combine(m_dir, "joined.bin");

			// Out-of-order, repeated and surplus parts still rebuild the file, as long as three
			// distinct ones are given.
			Sharer.Join(outPath, new[] { parts[4], parts[1], parts[1], parts[3] });

			Assert.Equal(File.ReadAllBytes(inPath), File.ReadAllBytes(outPath));
			// Skip(2) drops the header, showing that the first part's body is not the plain input.
			Assert.NotEqual(File.ReadAllBytes(inPath), File.ReadAllBytes(parts[0]).Skip(2));
		}

		[Fact]
		public void JoinWithFewerPartsThanTheThresholdFailsAndWritesNothing()
		{
			var parts = Split(WriteFile("secret.bin", 300), 5, 3);
			var outPath = Path.Combine(m_dir, "joined.bin");

			// Only two distinct x values are given against a threshold of 3.
			var e = Assert.ThrowsAny<Exception>(() => Sharer.Join(outPath, new[] { parts[0], parts[1], parts[1] }));

			Assert.Contains("More parts are required", e.Message);
			Assert.False(File.Exists(outPath));
		}

		[Fact]
		public void EraseRemovesTheFileAndFailsOnAMissingOne()
		{
			var path = WriteFile("erase.bin", 5000);

			Eraser.Erase(path);

			Assert.False(File.Exists(path));
			Assert.Throws<FileNotFoundException>(() => Eraser.Erase(path));
		}

		[Fact]
		public void CancelledJobsThrowCancelledException()
		{
			// 3 MiB gives three blocks per pass, so cancelling on the first progress event stops
			// the erase with the file still present; the 200000-byte split spans several 64 KiB
			// blocks for the same reason.
			var erasePath = WriteFile("erase.bin", 3 << 20);
			Eraser.Erasing += (sender, e) => Eraser.CancelAsync();
			Sharer.Splitting += (sender, e) => Sharer.CancelAsync();

			Assert.Throws<CancelledException>(() => Eraser.Erase(erasePath));
			Assert.Throws<CancelledException>(() => Split(WriteFile("secret.bin", 200000), 3, 2));
			Assert.True(File.Exists(erasePath));
		}

		[Fact]
		public void EmptyFileIsSplitJoinedAndErasedWithoutEvents()
		{
			var events = 0;
			Sharer.Splitting += (sender, e) => events++;
			Sharer.Joining += (sender, e) => events++;
			Eraser.Erasing += (sender, e) => events++;
			var parts = Split(WriteFile("empty.bin", 0), 3, 2);
			var outPath = Path.Combine(m_dir, "joined.bin");

			Sharer.Join(outPath, new[] { parts[2], parts[0] });
			Eraser.Erase(outPath);

			Assert.Equal(0, events);
			Assert.False(File.Exists(outPath));
		}

		[Fact]
		public void ProgressEndsAtDataSize()
		{
			var last = new List<DataProcessingEventArgs>();
			Sharer.Splitting += (sender, e) => last.Add(e);
			Sharer.Joining += (sender, e) => last.Add(e);
			Eraser.Erasing += (sender, e) => last.Add(e);
			// One MiB plus 100 bytes forces a short last block: 17 reads in Split and in Join, and
			// two writes per erase pass.
			const int length = (1 << 20) + 100;
			var inPath = WriteFile("secret.bin", length);
			var parts = Split(inPath, 2, 2);
			var afterSplit = last[last.Count - 1];

			Sharer.Join(Path.Combine(m_dir, "joined.bin"), parts);
			var afterJoin = last[last.Count - 1];
			Eraser.Erase(inPath);
			var afterErase = last[last.Count - 1];

			Assert.Equal(new long[] { length, length }, new[] { afterSplit.CurrentPosition, afterSplit.DataSize });
			Assert.Equal(new long[] { length, length }, new[] { afterJoin.CurrentPosition, afterJoin.DataSize });
			// Erasing counts all three passes, so both figures reach three times the file length.
			Assert.Equal(new long[] { 3 * length, 3 * length }, new[] { afterErase.CurrentPosition, afterErase.DataSize });
		}

		[Fact]
		public void UnregisteredWithTheDefaultSettings()
		{
			Assert.False(Global.Licensed);
		}
	}
}
