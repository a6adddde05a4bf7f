/*
 * Creates an entity from a resolver and an optional class-typed argument, for use within this
 * assembly.
 */
#region Using Directives

using TalriTia.Net.Annotations;

using CYVEREX.Framework.DependencyInjection;

#endregion

internal interface IInstanceFactory
{
    TEntity CreateInstance<TEntity, TArgument>([NotNull] IInstanceResolver instanceResolver, [CanBeNull] TArgument argument)
        where TArgument : class;
}
