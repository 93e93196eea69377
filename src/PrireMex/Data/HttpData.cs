/*
 * Defines a BaseData subclass that carries its own CommonData object.
 */
using System;

namespace PrireMex.Data
{
    public class HttpData : BaseData
    {
        /// <summary>
        /// The initializer runs per instance, so each new HttpData starts with a separate
        /// CommonData rather than a shared one.
        /// </summary>
        protected CommonData mCommonData = new CommonData();

        #region BaseData Members

        public override string[] GetItemStrings()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ICopyable Members

        public override BaseData Copy()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
