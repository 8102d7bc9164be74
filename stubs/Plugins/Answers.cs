// Stand-in for Fabric Answers: custom events are written to the log instead of being sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Fabric.Answers
{
    public class Answers
    {
        /// <summary>
        /// Logs one line, e.g. "Answers: Tutorial_FirstLike {First app start=0.1}".
        /// </summary>
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            string attributes = customAttributes == null ? string.Empty : string.Join(", ",
                customAttributes.Select(a => a.Key + "=" + Convert.ToString(a.Value, CultureInfo.InvariantCulture)));
            UnityEngine.Debug.Log("Answers: " + eventName + " {" + attributes + "}");
        }
    }
}
