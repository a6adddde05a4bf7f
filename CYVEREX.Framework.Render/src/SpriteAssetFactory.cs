/*
 * Builds Sprite assets from sprite data and textures. CreateSprite loads every texture the data
 * names through the content service, while CreateSpriteFromTexture wraps one given texture in a
 * single-state, single-frame sprite. Both paths end in Create, which validates the data, validates
 * each state against its texture's rectangle and computes its vertices, wraps the data in content
 * with textures bound and the default state resolved, and passes that content to the base factory
 * with a dispose manager holding the textures. CreateNewInstance supplies the empty Sprite that
 * the base fills.
 */
using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework;
using CYVEREX.Framework.Content;
using CYVEREX.Framework.Render.Assets;
using CYVEREX.Framework.Render.Content;

internal sealed class SpriteAssetFactory : AssetFactory<Sprite, SpriteContent>
{
  private readonly IContentManager _contentManager;
  private readonly IContentService _contentService;
  private readonly RenderService _renderService;

  public SpriteAssetFactory([NotNull] IContentManager contentManager, [NotNull] IContentService contentService, [NotNull] RenderService renderService)
    : base(contentManager)
  {
    this._contentManager = contentManager;
    this._contentService = contentService;
    this._renderService = renderService;
  }

  [NotNull]
  public Sprite CreateSprite([NotNull] SpriteData data)
  {
    Dictionary<string, Texture> textures = this.LoadTextures(data);
    return this.Create(data, textures);
  }


  [NotNull]
  public Sprite CreateSpriteFromTexture([NotNull] Texture texture)
  {
    // The frame is the whole texture rectangle, and a texture without a file name is keyed as
    // "Image0".
    var state = new SpriteStateData
    {
      Name = "Default",
      Frames =
      {
        new SpriteFrameData {SourceRectangle = texture.Rectangle},
      },
      FrameWidth = texture.Rectangle.Width,
      FrameHeight = texture.Rectangle.Height,
      ImageFileName = texture.FileName ?? "Image0"
    };

    var data = new SpriteData
    {
      DefaultStateName = state.Name,
      States = {state}
    };


    // The key must equal state.ImageFileName, because MapTexturesToStates looks the texture up by
    // that name.
    Dictionary<string, Texture> textures = new Dictionary<string, Texture>
    {
      { state.ImageFileName, texture }
    };

    return this.Create(data, textures);
  }

  protected override Sprite CreateNewInstance()
  {
    return new Sprite(this._contentManager, this._renderService);
  }


  private static void MapTexturesToStates([NotNull] SpriteData data, [NotNull] IDictionary<string, Texture> textures)
  {
    foreach (SpriteStateData state in data.States)
    {
      // The indexer throws KeyNotFoundException when a state names an image missing from the
      // dictionary.
      Rectangle stateRectangle = textures[state.ImageFileName].Rectangle;

      state.Validate(stateRectangle);
      state.CalculateVertices(stateRectangle);
    }
  }

  [NotNull]
  private Sprite Create([NotNull] SpriteData data, [NotNull] Dictionary<string, Texture> textures)
  {
    data.Validate();
    MapTexturesToStates(data, textures);

    var content = new SpriteContent(data);
    content.BindAssetTextures(textures);
    content.ResolveDefaultState();


    // Textures from both paths, loaded or passed in, are handed to the dispose manager together
    // with the content.
    List<IDisposable> disposables = new List<IDisposable>();

    foreach (Texture texture in textures.Values)
    {
      disposables.Add(texture);
    }


    ResourceDisposeManager resourceManager = new ResourceDisposeManager(disposables);
    return base.Create(content, resourceManager);
  }

  [NotNull]
  private Dictionary<string, Texture> LoadTextures([NotNull] SpriteData data)
  {
    Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

    foreach (string fileName in data.TextureFileNames)
    {
      Texture texture = this._contentService.Load<Texture>(fileName);
      // Add throws on a repeated name, so TextureFileNames must not contain duplicates.
      textures.Add(fileName, texture);
    }

    return textures;
  }
}
