using System;
using System.Collections.Generic;
using nimbleStream.DataStream;
using Xunit;

namespace Security.Tests
{
	public class WireTests
	{
		[Fact]
		public void FundamentalPacketsReadBackWhole()
		{
			var data = new DS_FundamentalDataResult
			{
				Request = new DS_FundamentalDataRequest { Instrument = "sbin", FrequrencyCode = "A", IndicatorCode = "GDP" },
				Result = new List<DS_FundamentalDataResultItem>
				{
					new DS_FundamentalDataResultItem { FrequrencyCode = "A", IndicatorCode = "GDP", Period = new DateTime(2020, 3, 31, 13, 5, 7), Standalone = 1.5, Consolidated = -2.25 },
					new DS_FundamentalDataResultItem { FrequrencyCode = "Q", IndicatorCode = null, Period = new DateTime(2021, 12, 1), Standalone = 3, Consolidated = 4 }
				}
			};
			var back = new DS_FundamentalDataResult(data.GetBytes());
			Assert.Equal("FUNDAMENTALDATA:SBINAGDP", back.RefState);
			Assert.Equal(2, back.Result.Count);
			Assert.Equal(new DateTime(2020, 3, 31, 13, 5, 7), back.Result[0].Period);
			Assert.Equal(-2.25, back.Result[0].Consolidated);
			Assert.Null(back.Result[1].IndicatorCode);
			Assert.Equal("Q", back.Result[1].FrequrencyCode);
			Assert.Equal(3, back.Result[1].Standalone);

			var supported = new DS_FundamentalSupportedIndicatorsResult
			{
				Request = new DS_FundamentalSupportedIndicatorsRequest { Instrument = "abc" },
				InstrumentDescription = new DS_StringType { Value = "ABC Ltd" },
				Result = new List<DS_FundamentalSupportedIndicatorsResultItem> { new DS_FundamentalSupportedIndicatorsResultItem { IndicatorCode = "TURDEF", IndicatorDescription = "Deficit", FrequencyAnnual = false, FrequencyQuarterly = true } }
			};
			var supportedBack = new DS_FundamentalSupportedIndicatorsResult(supported.GetBytes());
			Assert.Equal("FUNDAMENTALSUPPORTEDINDICATORSABC", supportedBack.RefState);
			Assert.Equal("ABC Ltd", supportedBack.InstrumentDescription.ToString());
			Assert.Equal("Deficit", supportedBack.Result[0].IndicatorDescription);
			Assert.False(supportedBack.Result[0].FrequencyAnnual);
			Assert.True(supportedBack.Result[0].FrequencyQuarterly);
		}

		[Fact]
		public void PacketWithAnotherMsgIdReadsAsNull()
		{
			var bytes = new DS_FundamentalDataRequest { Instrument = "X" }.GetBytes();
			Assert.Null(Factory.GetPacketBody((byte)CMD.FundamentalIndicatorsRequest, bytes, null, false));
			Assert.Null(Factory.GetPacketBody((byte)CMD.FundamentalDataRequest, new byte[] { (byte)CMD.FundamentalDataRequest }, null, false));
			Assert.Null(new DS_FundamentalSupportedIndicatorsRequest(bytes).Instrument);
		}

		[Fact]
		public void AesPacketReadsBackOnlyWithItsKey()
		{
			var key = new byte[32];
			new Random(7).NextBytes(key);
			var result = new DS_FundamentalInstrumentsResult { Request = new DS_FundamentalInstrumentsRequest(), Result = new List<DS_StringType> { new DS_StringType { Value = "INFY" }, new DS_StringType() } };
			var bytes = result.GetBytes(key);
			Assert.Equal("INFY, , ", new DS_FundamentalInstrumentsResult(bytes, key).ToString());
			Assert.NotEqual(bytes, result.GetBytes(key));
		}
	}
}
