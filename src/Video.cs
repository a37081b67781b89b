/*
 * Holds the identifier, title and url strings, which the constructor stores as passed without any
 * checks.
 */
namespace MusicMaker
{
	public class Video
	{
		public string identifier;
		public string title;
		public string url;

		public Video(string aId, string aTitle, string aUrl)
		{
			identifier = aId;
			title = aTitle;
			url = aUrl;
		}
	}
}
