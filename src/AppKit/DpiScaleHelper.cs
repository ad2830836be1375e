/*
 * Scales a pixel count from 96 DPI to the screen's horizontal DPI; at 144 DPI, 10 becomes 15.
 */
using System;
using System.Drawing;

namespace TELTATRO.AppKit
{
	public static class DpiScaleHelper
	{
		public static int GetScaledIntX(int value)
		{
			using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				return (int)(value * graphics.DpiX / 96);
			}
		}
	}
}
