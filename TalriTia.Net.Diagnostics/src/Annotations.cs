#region Using Directives

using System;

#endregion

// Code annotations read by analysis tools: plain markers, nothing reads them at run time.
namespace TalriTia.Net.Annotations
{
    /// <summary>The marked value is never null.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>The marked value may be null.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>The marked method formats its text with the named parameter as format string.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        public StringFormatMethodAttribute(string formatParameterName)
        {
            this.FormatParameterName = formatParameterName;
        }

        public string FormatParameterName { get; private set; }
    }

    /// <summary>The marked parameter takes the name of one of the caller's parameters.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
    }

    /// <summary>The marked method asserts a condition of its parameters.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class AssertionMethodAttribute : Attribute
    {
    }

    /// <summary>The condition an assertion method checks on the marked parameter.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class AssertionConditionAttribute : Attribute
    {
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            this.ConditionType = conditionType;
        }

        public AssertionConditionType ConditionType { get; private set; }
    }

    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    /// <summary>The marked symbol is used through reflection or another implicit way.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
        public UsedImplicitlyAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        {
        }

        public UsedImplicitlyAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        {
        }

        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            this.UseKindFlags = useKindFlags;
            this.TargetFlags = targetFlags;
        }

        public ImplicitUseKindFlags UseKindFlags { get; private set; }

        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }

    /// <summary>The marked symbol is part of the public programming interface.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PublicAPIAttribute : Attribute
    {
    }
}
