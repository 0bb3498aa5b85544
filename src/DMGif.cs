/// <summary>A GIF loaded by DMAssetManager: mainObj holds a DMStream over the file's bytes.</summary>
public class DMGif
{
	public class DMStream
	{
		public System.IO.Stream stream;
	}

	public object mainObj;
}
