/*
 * Content pipeline reader that rebuilds a SpriteFontContent from its binary form. It loads the
 * sprite that the font names through the same content manager and builds the character maps; an
 * existing instance is returned unchanged.
 */
namespace CYVEREX.Framework.Render.Content
{
    using Microsoft.Xna.Framework.Content;
    using TalriTia.Net.Annotations;

    [UsedImplicitly(ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature,
                    ImplicitUseTargetFlags.WithMembers)]
    public sealed class SpriteFontContentReader : ContentTypeReader<SpriteFontContent>
    {
        [NotNull]
        protected override SpriteFontContent Read([NotNull] ContentReader input,
                                                  [CanBeNull] SpriteFontContent existingInstance)
        {
            if (null != existingInstance)
                return existingInstance;

            var data = new SpriteFontContent();
            data.Deserialize(input);

            // The sprite must be loaded first, because BuildCharacterMaps reads its states.
            data.SetSpriteContent(input.ContentManager.Load<SpriteContent>(data.SpriteFileName));
            data.BuildCharacterMaps();

            return data;
        }
    }
}
