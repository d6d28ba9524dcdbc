using System;

namespace JetBrains.Annotations
{
    /// <summary>
    /// Can be appllied to symbols of types, members and parameters to define the access scope in which the
    /// anotated symbol is used.
    /// </summary>
    [Flags]
    internal enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Only entity marked with attribute considered used.
        /// </summary>
        Access = 1,

        /// <summary>
        /// Indicates implicit assignement to a member.
        /// </summary>
        Assign = 2,

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Indicates implicit instantiation of a type.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    /// Specify what is considered to be used implicitly when marked 
    /// with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>.
    /// </summary>
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        Default = Itself,

        /// <summary>
        /// Members of entity marked with attribute are considered used.
        /// </summary>
        Itself = 1,

        /// <summary>
        /// Entity marked with attribute and all its members considered used.
        /// </summary>
        Members = 2,

        /// <summary>
        /// Type itself is considered used.
        /// </summary>
        WithMembers = Itself | Members
    }
}
