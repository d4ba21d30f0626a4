/*
 * Bit flags, so buttons combine with |; Help is 0x0010, not 0x0008.
 */
using System;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary
{
	[Flags]

    public enum WizardButton 
	{
		Back = 0x0001,
		Next = 0x0002,
		Finish = 0x0004,
		Help = 0x0010
	}
}
