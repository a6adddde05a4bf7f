using System.Globalization;
using System.IO;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.DependencyInjection;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.Framework004Services
{
    public class ContentTests
    {
        private sealed class TextureAsset : Asset<Texture2D>
        {
            public TextureAsset(IContentManager contentManager)
                : base(contentManager)
            {
            }
        }

        private sealed class TextureAssetFactory : AssetFactory<TextureAsset, Texture2D>
        {
            private readonly IContentManager contentManager;

            public TextureAssetFactory(IContentManager contentManager)
                : base(contentManager)
            {
                this.contentManager = contentManager;
            }

            protected override TextureAsset CreateNewInstance()
            {
                return new TextureAsset(this.contentManager);
            }
        }

        private sealed class TextItem : ContentItem<string>
        {
            public TextItem(string cultureName)
                : base("Texts", "Title", cultureName)
            {
            }
        }

        /// <summary>Writes a 1x1 white texture as an uncompressed DesktopGL .xnb file.</summary>
        private static void WriteTexture(string path)
        {
            Xnb.Write(path, new[] { "Microsoft.Xna.Framework.Content.Texture2DReader" }, writer =>
            {
                writer.Write((int)SurfaceFormat.Color);
                writer.Write(1); // width
                writer.Write(1); // height
                writer.Write(1); // levels
                writer.Write(4);
                writer.Write(new byte[] { 255, 255, 255, 255 });
            });
        }

        [Fact]
        public void AnAssetLoadedTwiceIsUnloadedOnlyAtTheSecondRelease()
        {
            var root = Path.Combine(Path.GetTempPath(), "Framework004Services-" + Path.GetRandomFileName());
            Directory.CreateDirectory(root);
            WriteTexture(Path.Combine(root, "blank.xnb"));
            try
            {
                using (var container = new InstanceContainer())
                using (var contentManager = new ContentManager(TestGame.Instance.Services, root))
                {
                    container.RegisterType<IContentManager>(resolver => contentManager);
                    container.RegisterType<IAssetFactory>(resolver => new TextureAssetFactory(resolver.Resolve<IContentManager>()), "Textures", true);
                    var contentService = new ContentService(container, contentManager);
                    contentService.Initialize();

                    var first = contentService.Load<TextureAsset>("blank");
                    var second = contentService.Load<TextureAsset>("blank");
                    var texture = first.Content;
                    Assert.NotSame(first, second);
                    Assert.Same(texture, second.Content);
                    Assert.Equal(1, texture.Width);

                    first.Dispose();
                    Assert.False(texture.IsDisposed);
                    second.Dispose();
                    Assert.True(texture.IsDisposed);

                    // A type without a factory comes straight from the content manager, and loads again after the unload.
                    var reloaded = contentService.Load<Texture2D>("blank");
                    Assert.NotSame(texture, reloaded);
                    contentManager.Release("blank");
                    Assert.True(reloaded.IsDisposed);
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ALocalizedItemPicksTheItemOfTheCurrentUICulture()
        {
            var neutral = new TextItem(null);
            var french = new TextItem("fr");
            var canadian = new TextItem("fr-CA");
            var localized = new LocalizedContentItem<TextItem>(new[] { neutral, french, canadian });
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("fr-CA");
                Assert.Same(canadian, localized.GetContentItem());
                CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                Assert.Same(french, localized.GetContentItem());
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Same(neutral, localized.GetContentItem());
                Assert.Equal(neutral.Path, localized.Path);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }
    }
}
