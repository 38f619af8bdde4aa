/*
 * Turns taps on a drum picture into sounds. The constructor reads three WAV files from the app
 * package, builds a SoundEffect for each, and creates one instance per effect. The middle-top area
 * plays 1.wav, the middle-down area plays 2.wav, and both left and right play 3.wav. Each tap
 * stops its instance and plays it again. When the page loads, it shows a usage notice until the
 * user confirms it; that confirmation is recorded in isolated storage settings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using System.IO;
using System.IO.IsolatedStorage;

namespace djembe
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Each sound keeps one reusable instance; taps call Stop and Play on that instance rather than
        /// creating a new one.
        /// </summary>
        SoundEffect middletop;
        SoundEffectInstance middletopPlaying;
        SoundEffect middlebottom;
        SoundEffectInstance middlebottomPlaying;
        SoundEffect side;
        SoundEffectInstance sidePlaying;
        
        public MainPage()
        {
            InitializeComponent();
            
            // TitleContainer opens these files by path relative to the app's install folder, so
            // the WAV files must be packaged as content with these names.
            System.IO.Stream TitleStream = Microsoft.Xna.Framework.TitleContainer.OpenStream("1.wav");
            System.IO.Stream TitleStream2 = Microsoft.Xna.Framework.TitleContainer.OpenStream("2.wav");
            System.IO.Stream TitleStream3 = Microsoft.Xna.Framework.TitleContainer.OpenStream("3.wav");

            middletop = SoundEffect.FromStream(TitleStream);
            middletopPlaying = middletop.CreateInstance();
            middlebottom = SoundEffect.FromStream(TitleStream2);
            middlebottomPlaying = middlebottom.CreateInstance();
            side = SoundEffect.FromStream(TitleStream3);
            sidePlaying = side.CreateInstance();
            // The streams are closed only after FromStream has read them into the effects, so the
            // instances can still play afterwards.
            TitleStream.Dispose();
            TitleStream2.Dispose();
            TitleStream3.Dispose();
           
        }

        private void middletop_Tap(object sender, GestureEventArgs e)
        {
           
            // Stopping first makes each tap restart the sound from its beginning, cutting off a
            // sound that is still ringing from the previous tap.
            middletopPlaying.Stop();
            middletopPlaying.Play();
        }

        private void right_Tap(object sender, GestureEventArgs e)
        {
          
            // Left and right share sidePlaying, so tapping one side cuts off a side sound still
            // playing from the other side.
            sidePlaying.Stop();
            sidePlaying.Play();
        }

        private void left_Tap(object sender, GestureEventArgs e)
        {
            sidePlaying.Stop();
            sidePlaying.Play();
        }

        private void middledown_Tap(object sender, GestureEventArgs e)
        {
            middlebottomPlaying.Stop();
            middlebottomPlaying.Play();
        }

        private void djembe_Loaded(object sender, RoutedEventArgs e)
        {
           
            int checkInt;
            // Only the presence of the key matters; the stored value 1 is never read.
            bool settingsExist = IsolatedStorageSettings.ApplicationSettings.TryGetValue<int>("agreement", out checkInt);
            if (!settingsExist)
            {
                MessageBoxResult Result = MessageBox.Show("Application is using embedded sounds only. You can play also during listening music", "Terms of Use", MessageBoxButton.OK);

                // The key is saved only when the result is OK. Any other result leaves it unset,
                // so the notice appears again on the next Loaded.
                if (Result == MessageBoxResult.OK)
                {
                   // This line is reached only when the key is absent, so Add never meets an
                   // existing "agreement" entry, even if Loaded fires again later.
                   IsolatedStorageSettings.ApplicationSettings.Add("agreement", 1);
                }
            }

        }

        private void help_Tap(object sender, GestureEventArgs e)
        {
            MessageBox.Show("Press different sections of djembe to hear appropiate sounds. Connect sequences to play", "Info", MessageBoxButton.OK);
        }

       
    }
}
