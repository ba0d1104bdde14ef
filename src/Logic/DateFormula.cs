using System;
using System.Collections.Generic;

namespace Cysaria.Tasman.Api.Logic
{
    public class DateFormula
    {
        /// <summary>
        /// Calculates the date with DateTime.Now as reference.
        /// </summary>
        /// <returns>Relative point-in-time.</returns>
        public DateTime Calculate()
        {
            // DateTime.Now is local time and includes the time of day.
            return Calculate(DateTime.Now);
        }

        /// <summary>
        /// Calculates the date with a user-defined reference.
        /// </summary>
        /// <param name="reference">Starting point for calculation.</param>
        /// <returns>Relative point-in-time</returns>
        public DateTime Calculate(DateTime reference)
        {
            DateTime ret = reference;
            // Applied in list order, each step on the previous result, so the order matters. An
            // empty list returns the reference unchanged.
            foreach(DateExpression expr in Expressions)
            {
                ret = expr.Apply(ret);
            }
            return ret;
        }

        public List<DateExpression> Expressions { get; } = new List<DateExpression>();
    }
}
