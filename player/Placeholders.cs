/*
 * Fill gathers the game's components under a root. For each one, FillFields picks the fields Unity
 * would serialize and walks into nested serializable objects of the game. For each empty
 * reference, Make builds a fitting object, and objects that need a GameObject get new child
 * objects under the component's own object. A missing array of references becomes a zero-length
 * array, and a reference already set is left alone, so Fill touches only what a setup skipped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    // Fills every inspector reference a scene setup leaves unset with a blank placeholder named after the field.
    public static class Placeholders
    {
        /// <summary>
        /// Only components and types from this assembly are touched; engine and library components
        /// keep their own fields.
        /// </summary>
        static readonly Assembly game = typeof(LoginScene).Assembly;

        public static void Fill(GameObject root)
        {
            // Collected first, so placeholders made below are not visited.
            MonoBehaviour[] components = root.GetComponentsInChildren<MonoBehaviour>(true);
            foreach (MonoBehaviour component in components)
            {
                // A null entry, as from a missing script, is skipped.
                if (component != null && component.GetType().Assembly == game)
                {
                    FillFields(component, component.gameObject, 0);
                }
            }
        }

        static void FillFields(object owner, GameObject holder, int depth)
        {
            // Walks up the base classes while they belong to the game, and DeclaredOnly reads only
            // each level's own fields, so private fields of game base classes are reached and none
            // is seen twice.
            for (Type type = owner.GetType(); type != null && type.Assembly == game; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field))
                    {
                        continue;
                    }
                    Type fieldType = field.FieldType;
                    object value = field.GetValue(owner);
                    if (typeof(UnityEngine.Object).IsAssignableFrom(fieldType))
                    {
                        // Unity's overloaded == makes a destroyed object count as empty here, as
                        // well as a true null.
                        if ((UnityEngine.Object)value == null)
                        {
                            // Placed under the component's own GameObject even for fields of
                            // nested objects, since holder is passed down unchanged.
                            object blank = Make(fieldType, field.Name, holder);
                            if (blank != null)
                            {
                                field.SetValue(owner, blank);
                            }
                        }
                    }
                    else if (fieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(fieldType.GetElementType()))
                    {
                        // Only a missing array is replaced, with a zero-length one; an existing
                        // array keeps any null elements.
                        if (value == null)
                        {
                            field.SetValue(owner, Array.CreateInstance(fieldType.GetElementType(), 0));
                        }
                    }
                    else if (value != null && depth < 4 && fieldType.IsClass && fieldType.Assembly == game && fieldType.IsSerializable)
                    {
                        // A [Serializable] plain object of the game: its references are inspector slots too.
                        FillFields(value, holder, depth + 1);
                    }
                }
            }
        }

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized)
            {
                return false;
            }
            // Follows Unity's serialization rule: the field must be public or marked
            // [SerializeField], and must not be static, readonly or [NonSerialized].
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        static object Make(Type type, string name, GameObject holder)
        {
            // Abstract types, and types this method has no way to build, return null, so the field
            // stays empty.
            if (type.IsAbstract)
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                return Child(name, holder);
            }
            if (type == typeof(Transform))
            {
                return Child(name, holder).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A field "healthBar" of type Slider becomes a child named "healthBar" carrying a
                // Slider.
                return Child(name, holder).AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            UnityEngine.Object blank;
            if (type == typeof(Material))
            {
                // A Material needs a shader to construct, so it is given an empty one.
                blank = new Material(new Shader());
            }
            else if (type == typeof(Texture2D))
            {
                // The smallest texture, 1 by 1 pixel.
                blank = new Texture2D(1, 1);
            }
            else if (type.GetConstructor(Type.EmptyTypes) != null)
            {
                blank = (UnityEngine.Object)Activator.CreateInstance(type);
            }
            else
            {
                return null;
            }
            blank.name = name;
            return blank;
        }

        static GameObject Child(string name, GameObject holder)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(holder.transform);
            return child;
        }
    }
}
