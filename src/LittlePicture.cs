/*
 * Loads an image file into memory and makes resized copies of it with GDI+ thumbnail generation,
 * reporting resize failures through ErrMessage and a null result instead of an exception.
 */
namespace GalvaRio.ContentManager
{
	using System;
	using System.Drawing;

	public class LittlePicture
	{
		public Image ResourceImage;
		private int FimgWidth;
		private int FimgHeight;
		public string ErrMessage;
		/// <summary>
		/// Image.FromFile is not wrapped in a try here, so a missing or unreadable file makes
		/// construction throw.
		/// </summary>
		public LittlePicture(string ImageFileName)
		{
			ResourceImage = Image.FromFile(ImageFileName);
			ErrMessage = "";
		}
		public bool ThumbnailCallback()
		{
			return false;
		}
		public Image GetReducedImage(int Width, int Height)
		{
			try 
			{
				Image ReturnImage;
				Image.GetThumbnailImageAbort abortCallback =
					new Image.GetThumbnailImageAbort(ThumbnailCallback);
				ReturnImage = ResourceImage.GetThumbnailImage(Width,Height,abortCallback,
					IntPtr.Zero);
				return ReturnImage;
			}
			catch (Exception excp)
			{
				ErrMessage = excp.Message;
				return null;
			} /* end try-catch */
		} /* end GetReducedImage */
	}
}
