/*
 * Abstract base for data items that share a Comments field and make each subclass supply Copy and
 * GetItemStrings.
 */
using System;
using System.Text;

namespace PrireMex
{
	public abstract class BaseData
	{
        public String Comments;
        /// <summary>
        /// Returns the base type, so callers cast the copy back to the subclass.
        /// </summary>
        public abstract BaseData Copy();
		#region Pure virtual functions
        public abstract String[] GetItemStrings();
        #endregion

    }

}
