/*
 * Drives the app from the bass panel to the song save page, then checks what saving and sharing
 * leave behind: the cover file and its size, the stored title, author and cover id, the navigation
 * stack, the shared audio file and the store callout. OpenSavePage has to run before any save-page
 * step. PickPhoto writes a solid 800 by 400 PNG into the home folder and picks it. FirstSong reads
 * back whichever composition the playlist lists first, so its checks rely on the song just saved
 * being first. The last test calls the image resizer directly, with no app running.
 */
using System;
using System.IO;
using System.Linq;
using MusicMaker;
using MusicMaker.Model;
using SkiaSharp;
using Xunit;
using Phone = Start.Phone;

namespace Tests
{
	public class SaveSongTests : AppTest
	{
		void OpenSavePage()
		{
			Start();
			// The Okay prompt appears after the bass panel opens, so the wait has to come before
			// it is tapped.
			Do("tap launch_btn", "tap panel_bass");
			WaitFor(() => Screen().Contains("Okay"));
			Do("tap Okay", "drag ITT_1 1", "tap btn_drawer", "tap icon_composer_next");
		}

		void PickPhoto()
		{
			var path = Path.Combine(home, "photo.png");
			using (var bitmap = new SKBitmap(800, 400))
			{
				bitmap.Erase(SKColors.OrangeRed);
				File.WriteAllBytes(path, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
			}
			Do("tap btn_camera", "pick " + path);
			// Picking is done once a sixteenth page appears after the fifteen stock covers.
			WaitFor(() => Screen().Contains("page 16"));
		}

		static Composition FirstSong()
		{
			return Composition.Load(Playlist.Load().identifiers[0]);
		}

		[Fact]
		public void SavingTheFirstSongWithAPhotoCoverAndANameMakesHomeTheRoot()
		{
			OpenSavePage();
			Assert.Contains("CustomFontLabel Finish Your Song", Screen());
			// Pages 1 to 15 each show the matching large stock cover image.
			Assert.All(Enumerable.Range(1, 15), i => Assert.Contains("page " + i + " bkg_album_" + i + "_lg", Screen()));
			Do("tap Okay", "swipe 3");
			PickPhoto();

			// The photo is asked for through a get-content intent for any image type, and
			// afterwards exactly one cover_*.jpg must exist in Documents.
			Assert.Contains("activity android.intent.action.GET_CONTENT type=image/*", Output);
			var cover = Directory.GetFiles(Documents, "cover_*.jpg").Single();
			Assert.Contains("page 1 " + cover + " *", Screen());
			using (var image = SKBitmap.Decode(cover))
			using (var placeholder = SKBitmap.Decode(Path.Combine(RepoRoot, "src/Resources/drawable/bkg_album_photo_lg.png")))
			{
				// The 800 by 400 photo is saved at the placeholder's size, not at its own size.
				Assert.Equal((placeholder.Width, placeholder.Height), (image.Width, image.Height));
			}
			// Only the title text is changed, so the author checked below is the default By Me.
			Do("tap icon_composer_next", "text \"My Song\" Summer", "tap btn_done");

			var song = FirstSong();
			Assert.Equal((Path.GetFileName(cover), "Summer", "By Me"), (song.coverId, song.songTitle, song.songAuthor));
			// After saving, the navigation stack holds only the home page and the first-launch
			// flag is cleared.
			Assert.IsType<HomePage>(Assert.Single(Phone.VisiblePage.Navigation.NavigationStack));
			Assert.False(Settings.FirstTimeLaunch);
		}

		[Fact]
		public void AStockCoverChosenAfterAPhotoKeepsItsNumberAndEmptyEntriesGiveTheDefaultNames()
		{
			OpenSavePage();
			Do("tap Okay");
			PickPhoto();
			// The author field is cleared, and stock cover 3 is picked after the photo.
			Do("swipe 4", "text \"By Me\" \"\"", "tap bkg_album_3_lg", "tap btn_done");

			var song = FirstSong();
			// An empty author falls back to By Me, the untouched title stays My Song, and the
			// stock choice replaces the photo with cover id 3.
			Assert.Equal(("3", "My Song", "By Me"), (song.coverId, song.songTitle, song.songAuthor));
		}

		[Fact]
		public void SharingFromTheSavePageWritesTheSongAsAdtsFramesAndStartsTheChooser()
		{
			var tone = Tone(440, 2.5);
			Assets(("Sounds/Instrument/Bass/ITT_1.wav", Wav(tone)));
			OpenSavePage();
			// The title is set before sharing, so the shared file is named Summer.aac.
			Do("tap Okay", "text \"My Song\" Summer", "tap btn_download");
			WaitFor(() => Output.Contains("CHOOSER"));

			Assert.Contains("dialog shown Processing audio...", Output);
			var aac = Path.Combine(Documents, "Summer.aac");
			// The file is offered through the app's file provider as a content stream, with read
			// permission granted to the receiver, and on disk it must not be readable by other
			// users.
			Assert.Contains("activity android.intent.action.CHOOSER INTENT=[android.intent.action.SEND type=audio/aac flags=GrantReadUriPermission", Output);
			Assert.Contains("STREAM=content://com.lego.friends.musicmaker.fileprovider/songs/Summer.aac", Output);
			Assert.Equal(UnixFileMode.None, File.GetUnixFileMode(aac) & UnixFileMode.OtherRead);
			var bytes = File.ReadAllBytes(aac);
			var pcm = new MemoryStream();
			for (int at = 0; at < bytes.Length;)
			{
				// Each ADTS frame starts with a 7-byte header without CRC. Its 13-bit frame
				// length, header included, spans the low 2 bits of byte 3, all of byte 4 and the
				// top 3 bits of byte 5.
				int length = (bytes[at + 3] & 3) << 11 | bytes[at + 4] << 3 | bytes[at + 5] >> 5;
				// Checks the sync word with MPEG-2 and no CRC (0xFF 0xF9), profile 1 (AAC LC),
				// sampling index 4 (44100 Hz) and channel configuration 2.
				Assert.Equal((0xFF, 0xF9, 1, 4, 2), (bytes[at], bytes[at + 1], bytes[at + 2] >> 6, (bytes[at + 2] >> 2) & 15, (bytes[at + 2] & 1) << 2 | bytes[at + 3] >> 6));
				// Each frame must carry at least one payload byte and must not run past the end of
				// the file.
				Assert.InRange(length, 8, bytes.Length - at);
				// The payload after the header is collected and read back below as 16-bit samples.
				pcm.Write(bytes, at + 7, length - 7);
				at += length;
			}
			var samples = new short[pcm.Length / 2];
			Buffer.BlockCopy(pcm.ToArray(), 0, samples, 0, samples.Length * 2);
			Assert.Equal(tone.Length, samples.Length);
			// Each sample must equal the tone scaled by 1.1 and then by 32760/32768, to within one
			// step; a tone value of 10000 expects about 10997.
			Assert.All(Enumerable.Range(0, tone.Length), i => Assert.InRange(samples[i] - tone[i] * 1.1 * 32760 / 32768, -1, 1));
		}

		[Fact]
		public void TheArtMakerCalloutSlidesInAndOpensTheStoreAfterTheAlert()
		{
			OpenSavePage();
			Do("tap Okay");
			var callout = Phone.Tree(Phone.VisiblePage).OfType<Xamarin.Forms.Image>().Single(i => Phone.Name(i) == "bkg_am_callout2_en");
			// The callout starts just past the right edge and must then slide left into view.
			Assert.Equal(App.ScreenSize.Width, callout.X);
			WaitFor(() => callout.X < App.ScreenSize.Width);
			// The store page is opened only after the alert is answered yes.
			Do("tap bkg_am_callout2_en", "alert yes");

			Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.example.artmaker&hl=en", Output);
		}

		[Fact]
		public void ImageResizerMakesAJpegOfTheAskedSizeFittedOrOnASquareOfItsDarkenedSelf()
		{
			var red = new SKBitmap(300, 200);
			red.Erase(SKColors.Red);
			var png = SKImage.FromBitmap(red).Encode(SKEncodedImageFormat.Png, 100).ToArray();

			// A 300 by 200 PNG resized to exactly 120 by 80 comes back as a JPEG of that size.
			var jpeg = XamFormsImageResize.ImageResizer.ResizeImage(png, 120, 80);

			using (var codec = SKCodec.Create(new MemoryStream(jpeg)))
			{
				Assert.Equal((SKEncodedImageFormat.Jpeg, 120, 80), (codec.EncodedFormat, codec.Info.Width, codec.Info.Height));
			}
			var fitted = SKBitmap.Decode(XamFormsImageResize.ImageResizer.ResizeImage(png, 120, 120, aspectFit: true));
			// Fitting into 120 by 120 keeps the 3:2 ratio by scaling by 0.4, which gives 120 by
			// 80.
			Assert.Equal((120, 80), (fitted.Width, fitted.Height));
			var square = SKBitmap.Decode(XamFormsImageResize.ImageResizer.ResizeImage(png, 120, 120, aspectFit: true, squareBgBlend: true));
			Assert.Equal((120, 120), (square.Width, square.Height));
			// With the square background, row 5 holds the darkened copy with red between 110 and
			// 160, while the centre keeps red near full.
			Assert.InRange(square.GetPixel(60, 5).Red, 110, 160);
			Assert.InRange(square.GetPixel(60, 60).Red, 230, 255);
		}
	}
}
