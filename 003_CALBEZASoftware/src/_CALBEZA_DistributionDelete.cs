/*
 * Marks a delete step and carries only a version constant.
 */
using static _CALBEZA_Software._CALBEZA;
using System;

namespace _CALBEZA_Software
{
    public class _CALBEZA_DistributionDelete
    {
		public const string Version = "1.0.0.0";
	}
}
