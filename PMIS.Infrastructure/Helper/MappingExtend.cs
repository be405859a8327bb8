/*
 * Makes an AutoMapper map ignore every public destination property that has no public instance
 * property or field of the same name on the source. Names must match exactly, since no ignore-case
 * flag is given. For example, mapping a source with only Name to a destination with Name and
 * CanEdit marks CanEdit ignored.
 */
using AutoMapper;
using System.Reflection;

namespace PMIS.Infrastructure.Helper
{
    public static class MappingExtend
    {
        public static IMappingExpression<TSource, TDestination> IgnoreAllNonExisting<TSource, TDestination>(IMappingExpression<TSource, TDestination> expression)
        {
            var flags = BindingFlags.Public | BindingFlags.Instance;
            foreach (var property in typeof(TDestination).GetProperties(flags))
            {
                if (typeof(TSource).GetProperty(property.Name, flags) == null && typeof(TSource).GetField(property.Name, flags) == null)
                    expression.ForMember(property.Name, opt => opt.Ignore());
            }
            return expression;
        }
    }
}
