using System;

namespace ClinSchd.Infrastructure.Annotations
{
  [Flags]
  public enum ImplicitUseKindFlags
  {
    /// <summary>
    /// Default combines bits 1, 2 and 4, giving 7.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

    /// <summary>Only entity marked with attribute considered used</summary>
    Access = 1,

    /// <summary>Indicates implicit assignment to a member</summary>
    Assign = 2,

    /// <summary>
    /// Indicates implicit instantiation of a type with fixed constructor signature. 
    /// That means any unused constructor parameters won't be reported as such.
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 4,

    /// <summary>Indicates implicit instantiation of a type</summary>
    InstantiatedNoFixedConstructorSignature = 8,
  }

  /// <summary>
  /// Specify what is considered used implicitly when marked
  /// </summary>
  [Flags]
  public enum ImplicitUseTargetFlags
  {
    /// <summary>
    /// Default equals Itself, value 1.
    /// </summary>
    Default = Itself,
    Itself = 1,

    /// <summary>Members of entity marked with attribute are considered used</summary>
    Members = 2,

    /// <summary> Inherited entities are considered used </summary>
    WithInheritors = 4,

    /// <summary>Entity marked with attribute and all its members considered used</summary>
    WithMembers = Itself | Members
  }

  /// <summary>
  /// Values are ordinal from zero; keep the order fixed.
  /// </summary>
  public enum AssertionConditionType
  {
    IS_TRUE,

    IS_FALSE,

    IS_NULL,

    IS_NOT_NULL
  }

  /// <summary>
  /// Read and ModifyExistingContent take implicit values 1 and 2, so UpdatedContent is 2 | 4,
  /// giving 6.
  /// </summary>
  [Flags]
  public enum CollectionAccessType
  {
    /// <summary>
    /// Indicates no access to modify or read elements
    /// </summary>
    None = 0,

    /// <summary>
    /// Indicates the contents of the collection are going to be read
    /// </summary>
    Read,

    /// <summary>
    /// Indicates that collection content can be changed
    /// </summary>
    ModifyExistingContent,

    /// <summary>
    /// Indicates that collection instance can be replaced,
    ///  and no immediate access to modify or read elements is expected
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4
  }
}
