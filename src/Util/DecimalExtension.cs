/*
 * Floor division: 7 Div 2 gives 3, and -7 Div 2 gives -4.
 */
using System;

namespace Cysaria.Tasman.Api.Util;

public static class DecimalExtension {

    public static decimal Div(this decimal dividend, decimal divisor) => Math.Floor(dividend / divisor);
}
