// Stand-in for Millipede.Core's ScreenFit: fits a design size to the screen and picks the asset scale.
using System;
using System.Drawing;

namespace Millipede.Core
{
	public class ScreenFit
	{
		public enum ScreenFitStrategy { Cover }

		public class AssetScale
		{
			public string Suffix;
			public float Threshold;
			/// <summary>Bytes of memory the device must have for this scale.</summary>
			public long MemoryTest;
		}

		/// <summary>Logical size: the design scaled to fit inside the screen, extended on one axis to cover it all.</summary>
		public SizeF LogicalSize { get; private set; }
		public SizeF PhysicalSize { get; private set; }
		/// <summary>Margin, in pixels, between the screen's edge and the fitted design on each side.</summary>
		public PointF PhysicalOffset { get; private set; }
		public float Scale { get; private set; }
		public string DefaultAssetSuffix { get; private set; } = "";

		public float Width => LogicalSize.Width;
		public float Height => LogicalSize.Height;

		public static ScreenFit FitToScreen(int designWidth, int designHeight, int screenWidth, int screenHeight, ScreenFitStrategy strategy = ScreenFitStrategy.Cover, AssetScale[] assetScales = null)
		{
			float scale = Math.Min((float)screenWidth / designWidth, (float)screenHeight / designHeight);
			var fit = new ScreenFit
			{
				Scale = scale,
				LogicalSize = new SizeF(screenWidth / scale, screenHeight / scale),
				PhysicalSize = new SizeF(screenWidth, screenHeight),
				PhysicalOffset = new PointF((screenWidth - designWidth * scale) / 2, (screenHeight - designHeight * scale) / 2),
			};
			long memory = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
			foreach (var assetScale in assetScales ?? new AssetScale[0])
				if (scale >= assetScale.Threshold && memory >= assetScale.MemoryTest)
					fit.DefaultAssetSuffix = assetScale.Suffix;
			return fit;
		}
	}
}
