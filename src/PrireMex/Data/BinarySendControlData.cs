/*
 * Holds the settings of a binary send control: list and checksum flags, rate, an expression and
 * its view format, and two from/to/step/value groups. The PP group defaults from 0 to 255, and the
 * MM group from 255 to 0. Copy copies each field declared here; GetItemStrings always throws.
 */
using System;
using System.Xml.Serialization;

namespace PrireMex.Data
{
	public class BinarySendControlData : BaseData
	{
		public bool AddToList = false;
		public bool CheckSum = false;
		public int Rate = 1;
		public string Expression = "";
        public emViewFormat Format = emViewFormat.Hex;
        public int PPFrom = 0;
        public int PPTo = 255;
        public int PPStep = 1;
        public int PPValue = 1;
        public int MMFrom = 255;
        public int MMTo = 0;
        public int MMStep = 1;
        public int MMValue = 1;
        public override string[] GetItemStrings()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override BaseData Copy()
		{
			return new BinarySendControlData(){AddToList = AddToList,
												  CheckSum = CheckSum,
												  Rate = Rate,
												  PPFrom = PPFrom,
												  PPStep = PPStep,
												  PPTo = PPTo,
												  PPValue = PPValue,
												  MMFrom = MMFrom,
												  MMStep = MMStep,
												  MMTo = MMTo,
												  MMValue = MMValue,
												  Expression = Expression,
												  Format = Format};
		}
    }
}
