/*
 * A BaseData subclass that holds its own CommonData instance; its GetItemStrings and Copy
 * overrides both throw an Exception when called.
 */
using System;

namespace PrireMex.Data
{
    public class HttpData : BaseData
    {
        protected CommonData mCommonData = new CommonData();

        public override string[] GetItemStrings()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override BaseData Copy()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
