// Stand-in for the NaughtyAttributes inspector attributes: plain attribute classes with no effect.
using System;

namespace NaughtyAttributes
{
    /// <summary>
    /// Constructor arguments are dropped here; NaughtyAttributes stores them for its inspector
    /// drawing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ShowAssetPreviewAttribute : Attribute
    {
        public ShowAssetPreviewAttribute(int width = 64, int height = 64) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinValueAttribute : Attribute
    {
        public MinValueAttribute(float minValue) { }
        public MinValueAttribute(int minValue) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableListAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null) { }
    }
}
