// Stand-in for CheeseBind (CheeseKnife): fields marked [BindView(id)] are set to the view with that
// id, found in the activity or in a given view, and Reset nulls them again.
using System.Reflection;
using Android.App;
using Android.Views;

namespace CheeseBind
{
    [AttributeUsage(AttributeTargets.Field)]
    public class BindViewAttribute : Attribute
    {
        public BindViewAttribute(int id) => Id = id;
        public int Id { get; }
    }

    public static class Cheeseknife
    {
        public static void Bind(Activity activity) => Bind(activity, activity.FindViewById);

        public static void Bind(object target, View view) => Bind(target, view.FindViewById);

        public static void Reset(object target)
        {
            foreach (var (field, _) in Fields(target)) field.SetValue(target, null);
        }

        static void Bind(object target, Func<int, View> find)
        {
            foreach (var (field, id) in Fields(target))
            {
                var view = find(id);
                if (view != null && !field.FieldType.IsInstanceOfType(view))
                    throw new InvalidCastException($"{field.DeclaringType.Name}.{field.Name}: view {id} is a {view.GetType().Name}, not a {field.FieldType.Name}");
                field.SetValue(target, view);
            }
        }

        /// <summary>The [BindView] fields of the target's class and its bases, private ones included.</summary>
        static IEnumerable<(FieldInfo Field, int Id)> Fields(object target)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetCustomAttribute<BindViewAttribute>() is { } bind)
                        yield return (field, bind.Id);
        }
    }
}
