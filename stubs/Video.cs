// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Media.Video and VideoPlayer, which MonoGame
// DesktopGL does not implement (their constructors throw there). Compiled into the game, these
// types take the place of MonoGame's. A video is a placeholder .xnb holding its length and size:
// it "plays" for its Duration and shows a blank frame of its size.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public class Video
    {
        private readonly TimeSpan duration;
        private readonly int width;
        private readonly int height;
        internal readonly Texture2D frame;

        internal Video(GraphicsDevice device, TimeSpan duration, int width, int height)
        {
            this.duration = duration;
            this.width = width;
            this.height = height;
            frame = new Texture2D(device, width, height);
        }

        public TimeSpan Duration { get { return duration; } }
        public int Width { get { return width; } }
        public int Height { get { return height; } }
    }

    // Reads a placeholder video: its length in milliseconds, width and height, each an Int32.
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            TimeSpan duration = TimeSpan.FromMilliseconds(input.ReadInt32());
            int width = input.ReadInt32();
            return new Video(graphics.GraphicsDevice, duration, width, input.ReadInt32());
        }
    }

    public class VideoPlayer
    {
        private Video video;
        private readonly Stopwatch clock = new Stopwatch();

        public bool IsLooped { get; set; }

        // Playing from Play until the video's Duration has passed (unless it loops), then Stopped.
        public MediaState State
        {
            get
            {
                if (clock.IsRunning && !IsLooped && clock.Elapsed >= video.Duration)
                {
                    clock.Stop();
                }
                return clock.IsRunning ? MediaState.Playing : MediaState.Stopped;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            clock.Restart();
        }

        public void Stop()
        {
            clock.Stop();
        }

        // The blank frame of the video last played, also once it has stopped.
        public Texture2D GetTexture()
        {
            return video.frame;
        }
    }
}
