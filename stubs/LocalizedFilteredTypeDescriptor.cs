// Stand-in for the game server's type descriptor that shows an edit object in a property grid.
using System;
using System.ComponentModel;
using System.Linq;

namespace Eco.Shared.Localization
{
    /// <summary>
    /// Lists the browsable properties of an edit object under localized names. Its property
    /// descriptors act on the edit object whichever component they are given, this descriptor
    /// included.
    /// </summary>
    public class LocalizedFilteredTypeDescriptor : CustomTypeDescriptor
    {
        private readonly object target;

        public LocalizedFilteredTypeDescriptor(object target)
            : base(TypeDescriptor.GetProvider(target).GetTypeDescriptor(target)) => this.target = target;

        public override PropertyDescriptorCollection GetProperties() => this.GetProperties(null);

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) =>
            new(base.GetProperties(attributes).Cast<PropertyDescriptor>()
                .Where(p => p.IsBrowsable)
                .Select(p => new LocalizedPropertyDescriptor(p, this.target))
                .ToArray<PropertyDescriptor>());

        private class LocalizedPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;
            private readonly object target;

            public LocalizedPropertyDescriptor(PropertyDescriptor inner, object target)
                : base(inner)
            {
                this.inner = inner;
                this.target = target;
            }

            public override string DisplayName => Localizer.DoStr(this.inner.DisplayName);
            public override Type ComponentType => typeof(LocalizedFilteredTypeDescriptor);
            public override bool IsReadOnly => this.inner.IsReadOnly;
            public override Type PropertyType => this.inner.PropertyType;
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) => false;
            public override object GetValue(object component) => this.inner.GetValue(this.target);
            public override void SetValue(object component, object value) => this.inner.SetValue(this.target, value);
        }
    }
}
