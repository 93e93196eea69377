/*
 * Holds a symbol string and two flags; as a struct, assignment copies all three fields.
 */
using System.Xml.Serialization;


namespace PrireMex
{
    public struct ST_Symbol
    {
       
        public bool UseSymbol;
        public bool ShowNothing;
        public string Symbol;
        
    }
}
