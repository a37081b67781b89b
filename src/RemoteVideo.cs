/*
 * Groups the Id, Title and Thumb strings, which the constructor stores exactly as passed, nulls
 * included.
 */
namespace MusicMaker
{
	public class RemoteVideo
	{
		public string Id;
		public string Title;
		public string Thumb;

		public RemoteVideo(string id, string title, string thumb)
		{
			Id = id;
			Title = title;
			Thumb = thumb;
		}
	}
}
