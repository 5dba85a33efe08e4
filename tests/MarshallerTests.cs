/*
 * Exercises the binary marshallers with BinaryWriter and BinaryReader over memory streams. A round
 * trip must give back an equal value and write exactly SizeOf bytes. A list decoder must reject a
 * negative count and accept zero. An encoder must throw an exception naming any required member
 * that is missing. All calls share one Brokers instance and pass null as the third argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Ixvera.IFace.Scani.Tests
{
    public class MarshallerTests
    {
        private static readonly IInterfaceBrokers Brokers = new InterfaceBrokers();

        /// <summary>
        /// The two length checks catch a decoder that reads too few or too many bytes, even when
        /// the decoded value still compares equal.
        /// </summary>
        private static T RoundTrip<T>(T value, Func<T, int> sizeOf, Action<BinaryWriter, T> encode, Func<BinaryReader, T> decode)
        {
            var stream = new MemoryStream();
            encode(new BinaryWriter(stream), value);
            Assert.Equal(sizeOf(value), stream.Length);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            T result = decode(reader);
            Assert.Equal(stream.Length, stream.Position);
            return result;
        }

        /// <summary>
        /// BinaryWriter writes each int as four little-endian bytes, then the stream is rewound. So
        /// Bytes(-1) gives a stream whose first int32, the count read by a list decoder, is -1.
        /// </summary>
        private static BinaryReader Bytes(params int[] ints)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (int i in ints)
            {
                writer.Write(i);
            }
            stream.Position = 0;
            return new BinaryReader(stream);
        }

        [Fact]
        public void ARoundTripGivesAnEqualValueAndWritesExactlySizeOf()
        {
            ScanSettings settings = Samples.Settings();
            Assert.Equal(settings, RoundTrip(settings, ScanSettingsMarshaller.SizeOf,
                                             (w, v) => ScanSettingsMarshaller.Encode(w, v, null, Brokers),
                                             r => ScanSettingsMarshaller.Decode(r, null, Brokers)));
            // A second round trip with IccProfile null covers the case where the optional member
            // is absent, and that encoding must also match SizeOf.
            settings.IccProfile = null;
            Assert.Equal(settings, RoundTrip(settings, ScanSettingsMarshaller.SizeOf,
                                             (w, v) => ScanSettingsMarshaller.Encode(w, v, null, Brokers),
                                             r => ScanSettingsMarshaller.Decode(r, null, Brokers)));

            List<ProcessInstruction> instructions = Samples.Instructions();
            Assert.Equal(instructions, RoundTrip(instructions, ProcessInstructionsMarshaller.SizeOf,
                                                 (w, v) => ProcessInstructionsMarshaller.Encode(w, v, null, Brokers),
                                                 r => ProcessInstructionsMarshaller.Decode(r, null, Brokers)));

            // X = -9 checks that a signed value survives the round trip.
            var offset = new Offset {X = -9, Y = 9};
            Assert.Equal(offset, RoundTrip(offset, OffsetMarshaller.SizeOf,
                                           (w, v) => OffsetMarshaller.Encode(w, v, null, Brokers),
                                           r => OffsetMarshaller.Decode(r, null, Brokers)));
        }

        [Fact]
        public void ANegativeListCountIsRefused()
        {
            Assert.Throws<InvalidDataException>(() => DataMarshaller.Decode(Bytes(-1), null, Brokers));
            Assert.Throws<InvalidDataException>(() => RegionOfInterestListMarshaller.Decode(Bytes(-1), null, Brokers));
            Assert.Throws<InvalidDataException>(() => BitmapOperationsListMarshaller.Decode(Bytes(-1), null, Brokers));
            Assert.Throws<InvalidDataException>(() => SourceSettingListMarshaller.Decode(Bytes(-1), null, Brokers));
            Assert.Throws<InvalidDataException>(() => ProcessInstructionsMarshaller.Decode(Bytes(-1), null, Brokers));
            // A count of zero is valid and decodes to an empty list, so only counts below zero are
            // refused.
            Assert.Empty(SourceSettingListMarshaller.Decode(Bytes(0), null, Brokers));
        }

        [Fact]
        public void AMissingRequiredMemberFailsTheAssert()
        {
            // The writer is shared across all four cases. Each Encode throws, and any bytes it
            // wrote before throwing are never read.
            var writer = new BinaryWriter(new MemoryStream());
            ScanSettings settings = Samples.Settings();
            settings.ColorBalance = null;
            var e = Assert.Throws<InvalidOperationException>(() => ScanSettingsMarshaller.Encode(writer, settings, null, Brokers));
            // The message quotes the member as 'item.Name' whatever its depth.
            // FrontSideBitmapOperations lies inside a SourceSetting and EngineData inside a
            // Bitmap, yet both appear the same way.
            Assert.Contains("'item.ColorBalance'", e.Message);

            settings = Samples.Settings();
            settings.SourceSettings[0].FrontSideBitmapOperations = null;
            e = Assert.Throws<InvalidOperationException>(() => ScanSettingsMarshaller.Encode(writer, settings, null, Brokers));
            Assert.Contains("'item.FrontSideBitmapOperations'", e.Message);

            ProcessInstruction instruction = Samples.Instructions()[0];
            instruction.Bitmap.EngineData = null;
            e = Assert.Throws<InvalidOperationException>(() => ProcessInstructionMarshaller.Encode(writer, instruction, null, Brokers));
            Assert.Contains("'item.EngineData'", e.Message);

            instruction = Samples.Instructions()[0];
            instruction.RegionOfInterest = null;
            e = Assert.Throws<InvalidOperationException>(() => ProcessInstructionMarshaller.Encode(writer, instruction, null, Brokers));
            Assert.Contains("'item.RegionOfInterest'", e.Message);
        }
    }
}
