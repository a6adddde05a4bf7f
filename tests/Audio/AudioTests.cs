using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CYVEREX.Framework;
using CYVEREX.Framework.Audio;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Templates;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Xunit;
using ContentManager = CYVEREX.Framework.Content.ContentManager;

namespace Tests.Audio
{
    /// <summary>
    /// Sounds played through the audio component as the game joins it: a container, the content service with the
    /// component's "Sounds" factory, and a scene of the scene manager that the emitters enter.
    /// </summary>
    public sealed class AudioTests : IDisposable
    {
        /// <summary>A second of silence, Ogg Vorbis, 8 kHz mono: the file a song .xnb points at.</summary>
        private const string SilenceOgg = "T2dnUwACAAAAAAAAAADGpu4AAAAAALwvKCsBHgF2b3JiaXMAAAAAAUAfAAAAAAAAQB8AAAAAAACZAU9nZ1MAAAAAAAAAAAAAxqbuAAEAAAB7Z6BKCkT//////////5ADdm9yYmlzNAAAAFhpcGguT3JnIGxpYlZvcmJpcyBJIDIwMjAwNzA0IChSZWR1Y2luZyBFbnZpcm9ubWVudCkAAAAAAQV2b3JiaXMPQkNWAQAAAQAMUhQhJRlTSmMIlVJSKQUdY1BbRx1j1DlGIWQQU4hJGaV7TyqVWErIEVJYKUUdU0xTSZVSlilFHWMUU0ghU9YxZaFzFEuGSQklbE2udBZL6JljljFGHWPOWkqdY9YxRR1jUlJJoXMYOmYlZBQ6RsXoYnwwOpWiQii+x95S6S2FiluKvdcaU+sthBhLacEIYXPttdXcSmrFGGOMMcbF4lMogtCQVQAAAQAAQAQBQkNWAQAKAADCUAxFUYDQkFUAQAYAgAAURXEUx3EcR5IkywJCQ1YBAEAAAAIAACiO4SiSI0mSZFmWZVmWpnmWqLmqL/uuLuuu7eq6DoSGrAQAgAAAGEahdUwqgxBDykOEFGPQM6MQQwxMxhxjTjSkDDKIM8WQMohbLC6oEAShISsCgCgAAMAYxBhiDDnnpGRSIueYlE5KA52j1FHKKJUUS4wZpRJbiTGCzlHqKGWUQoylxYxSibHEVAAAQIADAECAhVBoyIoAIAoAgDAGKYWUQowp5hRziDHlHIMMMcYgZM4p6BiTTkrlnJPOSYkYY84xB5VzTkrnpHLQScmkEwAAEOAAABBgIRQasiIAiBMAMEiSplmaJoqWpomiZ4qq6omiqlqeZ5qeaaqqZ5qqaqqq65qq6sqW55mmZ5qq6pmmqoqm6rqmqrqup6q2bLqqLpuuatuu7Pq2a7u+7qmqbJuqK+um6sq66sq27rq27Uuep6qiqrquZ6quq7qubquua9uaasquqbqybbquLbuybOuuLOu6ZqqubLqqLZuuLOuu7Nq2Ksu6L7qubquyrPuqLPu+bOu67tq68Iuua+uqLOu+Ksu+Mdu28Mu6LhyTJ6qqp6qu65mq66qua9uq69q6ppqubLquLZuqK9uqLOu2K8u2rpmqLJuuK9um68qyKsu+78qybouu6+umLOu6KsvC7uq6Mcy2rfui6+q6Ksu6r8qyrru67vuybgu7pqq6bsqyr5uyrPu2rgvLrNu6Mbqu76uyLfyqLAu/rvvCMus+Y3RdX1dtWRhW2fZ93feVY9Z1YVltW/ldW2e8vm4Mu278yq0Ly7LatrHMuq0sr68bwy7sfFv4lZqq2rbpurpuyrKvy7outHXdV0bX9X3Vtn1flWXft4VfaRvDsIyuq/uqLOvCa8vKL+u6sOzCLyyrbSu/q+vKMNu6sNy+sCy/7gvLqtu+7+q60rV1Zbl9n7Ert/ELAAAYcAAACDChDBQasiIAiBMAQBByDikGoWIKQgihpBBCKhVjUjLmpGTOSSmllBRKSa1iTErmnJTMMSmhlJZKKamEUloqpcQUSmktpdZiSqnFUEprpaTWSkmtpZRiTK3FGDEmJXNOSuaclJJSayWV1jLnKGUOSuogpJRKKq2k1GLmnKQOOisdhNRKKjGVlGILqcRWSmqtpBRjKzHV1FqOIaUYS0qxlZRabTHV1lqrNWJMSuaclMw5KiWl1koqrWXOSeogtNQ5KKmk1GIqKcXKOUkdhJQyyKiUlForqcQSUomttBRjKanF1GKuKcUWQ0ktlpRaLKnE1mKMtbVUUyelxZJSjCWVGFusubbWagylxFZKi7GklFtrMdcWY46hpBZLK7GVlFpsteXYWss1tVRjSq3WFmONMeWUa609p9ZiTTHV2lqsudWWW8y1505Ka6WUFktKMbbWYo0x5hxKaa2kFFspKcbWWq2txVxDKbGV0losqcTYYqy1xVZjaq3GFlutpbVaa629xlZbLq3V3GKsPbWUa6y15lhTbQUAAAw4AAAEmFAGCg1ZCQBEAQAAxjDGGIRGKceck9Io5ZxzUirnIISQUuYchBBSypyDUEpLmXMQSkkplJJSaq2FUlJqrbUCAAAKHAAAAmzQlFgcoNCQlQBAKgCAwXE0TRRV1XV9X7EsUVRV15Vt41csTRRVVXZtW/g1UVRV17Vt2xZ+TRRVVXZl2baFoqq6sm3bsm4Lw6iqrmvbsm3rqK6r27qt27ovVF1Zlm1bt3Ud17Z13fZ1XfgZs23rtm7rvvAjDEff+CHk4/t0QggAAE9wAAAqsGF1hJOiscBCQ1YCABkAAIAxShmFGDNIMaYYY0wxxpgAAIABBwCAABPKQKEhKwKAKAAAwDnnnHPOOeecc84555xzzjnnnHOOMcYYY4wxxhhjjDHGGGOMMcYYY4wxxhhjjDHGGGNMAMBOhAPAToSFUGjISgAgHAAAQAghKSmllFJKEVPOQUkppZRSqhSDjEpKKaWUUqQUdZRSSimllCKloKSSUkoppZRJSSmllFJKKaWMOkoppZRSSimllFJKKaWUUkoppZRSSimllFJKKaWUUkoppZRSSimllFJKKaWUUkoppZRSSimllFJKKaWUUkoppZRSSimlVEoppZRSSimllFJKKaUUAGDy4AAAlWDjDCtJZ4WjwYWGrAQAcgMAAIUYgxBCaa2kVFJKJVXOQSgllJRKSimVlFKqmIMQSiqppZJSSim10kEooZRQSikllFJKKCWEEEoJoZRUQiuphFJKB6GEEkIpoYRUSikllM5BKCGFDkJJpZTUQkgddFRSKSGVUkopJaWUOgihlJJSSy2VUlpKqXQSUimpldRSaqm1klIJoaRWSkklpdJaSSW1EkpJJaWUUksphVRSSSWEklIqJbWWWkqptdZSSKmVlFJKqaXUUkolpZBKSqmUklJqJZWUUmohlZRKSSmk1EoppaRUQkmppVJaSi21lEpJqbRUUkmllJRKSSmlUkpLKaUSSkqppZRaSSmFklJKKZWSUksltVRKCiWllFJJqbSUUksplZJSAQBABw4AAAFGVFqInWZceQSOKGSYgAIAAEAAQIAJIDBAUDAKQYAwAgEAAAAAwAAAHwAARwEQEdGcwQFCgsICQ4PDAwAAAAAAAAAAAAAAgE9nZ1MABEAfAAAAAAAAxqbuAAIAAAAlPTtZIQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA==";

        private static readonly GameTime Time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 30.0));

        private readonly string root = Path.Combine(Path.GetTempPath(), "audio-tests-" + Guid.NewGuid().ToString("N"));
        private readonly InstanceContainer container = new InstanceContainer();
        private readonly ContentManager contentManager;
        private readonly ContentService contentService;
        private readonly AudioComponent audio;
        private readonly SceneManagerComponent sceneManager;
        private readonly GameObject scene = new GameObject(null, null);

        public AudioTests()
        {
            Directory.CreateDirectory(this.root);
            Xnb.WriteSoundEffect(Path.Combine(this.root, "click.xnb"), 100);
            Xnb.WriteSoundEffect(Path.Combine(this.root, "other.xnb"), 100);

            var game = TestGame.Instance;
            this.contentManager = new ContentManager(game.Services, this.root);
            this.container.RegisterType<IContentManager>(resolver => this.contentManager);
            this.contentService = new ContentService(this.container, this.contentManager);
            this.container.RegisterType<IContentService>(this.contentService);
            this.sceneManager = new SceneManagerComponent(game, this.container);
            this.audio = new AudioComponent(game, this.container) { MaximumSoundInstancesCount = 8, MaximumInstancesPerSound = 2 };
            this.audio.SoundEffectCategories.Add(new SoundEffectCategory("Effects") { Volume = 1.0f });
            this.audio.SoundEffectCategories.SetDefaultCategory("Effects");
            this.contentService.Initialize();
            this.sceneManager.Initialize();
            this.container.Resolve<ISceneManager>().Scenes.Add(this.scene);
        }

        public void Dispose()
        {
            this.audio.Dispose();
            this.sceneManager.Dispose();
            this.contentManager.Dispose();
            this.container.Dispose();
            Directory.Delete(this.root, true);
        }

        [Fact]
        public void SoundLoadedThroughTheContentServicePlaysAndStopsAtOnceOrAtTheNextUpdate()
        {
            this.audio.MaximumSoundInstancesCount = 1;
            var emitter = this.EmitterInGame();
            var sound = this.LoadLooped("click");
            emitter.AddSoundEffect(sound);

            Assert.Equal("click", sound.Name);
            emitter.Play(sound);
            Assert.Equal(SoundState.Playing, sound.State);
            emitter.Stop(sound);
            Assert.Equal(SoundState.Stopped, sound.State);

            // The stopped instance gave its slot back, so the single slot plays the sound again.
            emitter.Play("click");
            Assert.Equal(SoundState.Playing, sound.State);
            Assert.Equal(SoundState.Playing, this.EffectInstances().Single().State);
            emitter.Stop("click");
            Assert.Equal(SoundState.Playing, sound.State);
            this.audio.Update(Time);
            Assert.Equal(SoundState.Stopped, sound.State);
            Assert.Empty(this.EffectInstances());

            emitter.Play(sound);
            Assert.Equal(SoundState.Playing, sound.State);
        }

        [Fact]
        public void PausedSoundResumesAndFinishedSoundIsFreedAtTheNextUpdate()
        {
            this.audio.MaximumSoundInstancesCount = 1;
            var emitter = this.EmitterInGame();
            var sound = this.contentService.Load<Sound>("click");
            emitter.AddSoundEffect(sound);

            emitter.Play(sound);
            emitter.Pause(sound);
            Assert.Equal(SoundState.Paused, sound.State);
            Assert.Equal(SoundState.Paused, this.EffectInstances().Single().State);
            emitter.Resume(sound);
            Assert.Equal(SoundState.Playing, sound.State);
            Assert.Equal(SoundState.Playing, this.EffectInstances().Single().State);

            // The sound lasts 0.1 s.
            Thread.Sleep(400);
            this.audio.Update(Time);
            Assert.Equal(SoundState.Stopped, sound.State);
            emitter.Play(sound);
            Assert.Equal(SoundState.Playing, sound.State);
        }

        [Fact]
        public void EmitterOutOfTheGameKeepsItsPlaysAndStartsThemOnEnteringAndStopsOnLeaving()
        {
            var owner = new GameObject(null, null);
            var emitter = this.container.Resolve<SoundEmitter>();
            owner.Functionalities.Add(emitter);
            var sound = this.LoadLooped("click");
            emitter.AddSoundEffect(sound);

            emitter.Play(sound);
            Assert.Equal(SoundState.Stopped, sound.State);
            Assert.Empty(this.EffectInstances());

            this.scene.Children.Add(owner);
            this.sceneManager.Update(Time);
            Assert.True(emitter.IsInGame);
            Assert.Equal(SoundState.Playing, sound.State);

            this.scene.Children.Remove(owner);
            Assert.Equal(SoundState.Stopped, sound.State);
            Assert.Empty(this.EffectInstances());
        }

        [Fact]
        public void InstancesAreLimitedPerSoundEffectAndInTotal()
        {
            this.audio.MaximumSoundInstancesCount = 3;
            var emitter = this.EmitterInGame();

            // Each load makes its own Sound over the one SoundEffect of the file.
            var clicks = Enumerable.Range(0, 3).Select(i => this.LoadLooped("click")).ToList();
            var others = Enumerable.Range(0, 2).Select(i => this.LoadLooped("other")).ToList();
            Assert.Same(clicks[0].Content, clicks[2].Content);
            foreach (var sound in clicks.Concat(others))
            {
                emitter.AddSoundEffect(sound);
                emitter.Play(sound);
            }

            // Two clicks per sound effect, then one other before the total of three is reached.
            Assert.Equal(new[] { SoundState.Playing, SoundState.Playing, SoundState.Stopped }, clicks.Select(x => x.State));
            Assert.Equal(new[] { SoundState.Playing, SoundState.Stopped }, others.Select(x => x.State));
            Assert.Equal(3, this.EffectInstances().Count);

            emitter.Stop(clicks[0]);
            emitter.Play(others[1]);
            Assert.Equal(SoundState.Playing, others[1].State);

            // Without a per-sound limit (0) only the total counts.
            this.audio.MaximumInstancesPerSound = 0;
            emitter.Stop(others[0]);
            emitter.Play(clicks[2]);
            Assert.Equal(SoundState.Playing, clicks[2].State);
        }

        [Fact]
        public void CategoryVolumeReachesThePlayingInstanceAndFollowsChanges()
        {
            var effects = this.audio.SoundEffectCategories.DefaultCategory;
            var voice = new SoundEffectCategory("Voice") { Volume = 0.5f };
            this.audio.SoundEffectCategories.Add(voice);
            effects.Volume = 0.25f;
            var emitter = this.EmitterInGame();
            var plain = this.LoadLooped("click");
            var spoken = this.LoadLooped("other");
            spoken.Category = "Voice";
            emitter.AddSoundEffect(plain);
            emitter.AddSoundEffect(spoken);

            emitter.Play(plain);
            emitter.Play(spoken);
            Assert.Equal(0.25f, VolumeOf(this.container, plain));
            Assert.Equal(0.5f, VolumeOf(this.container, spoken));

            effects.Volume = 0.75f;
            Assert.Equal(0.75f, VolumeOf(this.container, plain));
            effects.Volume = float.NaN;
            Assert.Equal(0.75f, VolumeOf(this.container, plain));
            effects.Volume = 3.0f;
            Assert.Equal(1.0f, VolumeOf(this.container, plain));

            // A sound without a category follows the default one.
            this.audio.SoundEffectCategories.SetDefaultCategory("Voice");
            Assert.Equal(0.5f, VolumeOf(this.container, plain));
            voice.Volume = 0.125f;
            Assert.Equal(0.125f, VolumeOf(this.container, plain));
            Assert.Equal(0.125f, VolumeOf(this.container, spoken));
        }

        [Fact]
        public void SoundPlaybackPlaysOnAStateChangeOfAStateManager()
        {
            var emitter = this.EmitterInGame();
            var sound = this.LoadLooped("click");
            emitter.AddSoundEffect(sound);
            var stateManager = new StateManager<bool>();
            stateManager.RegisterNewStateSequence(true, new SoundPlayback(emitter, sound, SoundPlaybackMode.Playback, null));
            this.scene.Functionalities.Add(stateManager);
            Assert.Equal(SoundState.Stopped, sound.State);

            stateManager.State = true;
            Assert.Equal(SoundState.Playing, sound.State);

            // Leaving the state stops the playback, at the next update (StopImmediately is false).
            stateManager.State = false;
            Assert.Equal(SoundState.Playing, sound.State);
            this.audio.Update(Time);
            Assert.Equal(SoundState.Stopped, sound.State);
        }

        [Fact]
        public void BackgroundMusicPlayerLoadsAndPlaysASongAndPausesResumesStopsAndReplaysIt()
        {
            File.WriteAllBytes(Path.Combine(this.root, "music.ogg"), Convert.FromBase64String(SilenceOgg));
            Xnb.Write(Path.Combine(this.root, "music.xnb"), new[] { "Microsoft.Xna.Framework.Content.SongReader", "Microsoft.Xna.Framework.Content.Int32Reader" }, writer =>
            {
                writer.Write("music.ogg");
                writer.Write((byte)2);
                writer.Write(1000);
            });
            var player = new BackgroundMusicPlayer(this.container);
            var music = new SongItem("music");

            try
            {
                player.LoadTrack(music);
                Assert.False(player.IsActiveSong(music));
                player.Play(music, true);
                Assert.True(BackgroundMusicPlayer.IsPlaying);
                Assert.True(player.IsActiveSong(music));
                Assert.True(MediaPlayer.IsRepeating);

                BackgroundMusicPlayer.Pause();
                Assert.True(BackgroundMusicPlayer.IsPaused);
                BackgroundMusicPlayer.Resume();
                Assert.True(BackgroundMusicPlayer.IsPlaying);
                BackgroundMusicPlayer.Stop();
                Assert.True(BackgroundMusicPlayer.IsStopped);
                player.Play(music, true);
                Assert.True(BackgroundMusicPlayer.IsPlaying);
                BackgroundMusicPlayer.Stop();

                BackgroundMusicPlayer.Volume = 0.5f;
                BackgroundMusicPlayer.Volume = float.NaN;
                Assert.Equal(0.5f, BackgroundMusicPlayer.Volume);
            }
            finally
            {
                MediaPlayer.Stop();
                BackgroundMusicPlayer.Volume = 1.0f;
            }
        }

        private SoundEmitter EmitterInGame()
        {
            var emitter = this.container.Resolve<SoundEmitter>();
            this.scene.Functionalities.Add(emitter);
            this.sceneManager.Update(Time);
            Assert.True(emitter.IsInGame);
            return emitter;
        }

        private Sound LoadLooped(string name)
        {
            var sound = this.contentService.Load<Sound>(name);
            sound.IsLooped = true;
            return sound;
        }

        /// <summary>The volume the sound plays at, through the audio service the container holds.</summary>
        internal static float VolumeOf(IInstanceResolver container, Sound sound)
        {
            return PlayedInstances(container).Single(x => x.GetSound() == sound).GetSoundEffectInstance().Volume;
        }

        private List<SoundEffectInstance> EffectInstances()
        {
            return PlayedInstances(this.container).Select(x => x.GetSoundEffectInstance()).ToList();
        }

        private static List<SoundInstance> PlayedInstances(IInstanceResolver container)
        {
            var service = container.Resolve<AudioService>();
            var field = typeof(AudioService).GetField("soundInstances", BindingFlags.Instance | BindingFlags.NonPublic);
            return (List<SoundInstance>)field.GetValue(service);
        }

        private sealed class SongItem : ContentItem<Song>
        {
            public SongItem(string name)
                : base(string.Empty, name, null)
            {
            }
        }
    }
}
