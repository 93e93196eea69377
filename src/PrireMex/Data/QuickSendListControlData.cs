/*
 * Wraps a BaseList of quick send items. Copy uses BaseList.Copy, and Load and Save pass straight
 * to its file methods and return their result. GetItemStrings always throws.
 */
using System;

namespace PrireMex.Data
{
	public class QuickSendListControlData : BaseData
	{
		public BaseList Items = new BaseList();
		public QuickSendListControlData()
		{}

		public override string[] GetItemStrings()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public override BaseData Copy()
		{
			return new QuickSendListControlData(){Items = Items.Copy()};
		}

		public bool Load(string filename)
		{
			return Items.LoadFromFile(filename);
		}

		public bool Save(string filename)
		{
			return Items.SaveToFile(filename);
		}

	}
}
