/*
 * Exception type that GetProp throws for a required JSON property.
 */
using System;

namespace SimpleJSON
{
    public class JSONException : Exception
    {
        public JSONException(string _message) : base(_message)
        {
        }
    }
}
