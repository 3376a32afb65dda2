/*
 * Holds one shared map from string keys to integer codes. The field is null until something
 * assigns it.
 */
using System.Collections.Generic;
using Crestron.SimplSharp;                          				// For Basic SIMPL# Classes
using syneRio;

namespace syneRio
{
  internal sealed class ErrorCodeLookup
  {
    internal static Dictionary<string, int> Codes;
  }
}
