using System;

namespace JetBrains.Annotations
{
  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest view names in the specified directory
  ///   when controller name is resolved by string that equals to the directory name.
  /// </summary>
  /// <example>
  ///   <code>
  /// [AspMvcMasterLocationFormat("~/Views/MyShared/{0}.cshtml")]
  /// </code>
  /// </example>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  internal sealed class AspMvcMasterLocationFormatAttribute : Attribute
  {
    public AspMvcMasterLocationFormatAttribute(string format)
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest partial view names in the specified directory
  ///   when controller name is resolved by string that equals to the directory name.
  /// </summary>
  /// <example>
  ///   <code>
  /// [AspMvcPartialViewLocationFormat("~/Views/MyShared/{0}.cshtml")]
  /// </code>
  /// </example>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  internal sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
  {
    public AspMvcPartialViewLocationFormatAttribute(string format)
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest view names in the specified directory
  ///   when controller name is resolved by string that equals to the directory name.
  /// </summary>
  /// <example>
  ///   <code>
  /// [AspMvcViewLocationFormat("~/Views/MyShared/{0}.cshtml")]
  /// </code>
  /// </example>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  internal sealed class AspMvcViewLocationFormatAttribute : Attribute
  {
    public AspMvcViewLocationFormatAttribute(string format)
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Html fields names in the specified 
  ///   controller when resolved ActionName matches the string.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
  internal sealed class AspMvcActionAttribute : Attribute
  {
    public AspMvcActionAttribute()
    {
    }

    public AspMvcActionAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    [NotNull]
    public string AnonymousProperty { get; private set; }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Area names
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class AspMvcAreaAttribute : PathReferenceAttribute
  {
    public AspMvcAreaAttribute()
    {
    }

    public AspMvcAreaAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    [NotNull]
    public string AnonymousProperty { get; private set; }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Controller names
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
  internal sealed class AspMvcControllerAttribute : Attribute
  {
    public AspMvcControllerAttribute()
    {
    }

    public AspMvcControllerAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    [NotNull]
    public string AnonymousProperty { get; private set; }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Master names
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class AspMvcMasterAttribute : Attribute
  {
    public AspMvcMasterAttribute()
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Model type names available in the project
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class AspMvcModelTypeAttribute : Attribute
  {
    public AspMvcModelTypeAttribute()
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Partial View names in the project
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
  internal sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
  {
    public AspMvcPartialViewAttribute()
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows disables inspections for some members
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  internal sealed class AspMvcSupressViewErrorAttribute : Attribute
  {
    public AspMvcSupressViewErrorAttribute()
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Display Template names
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class AspMvcDisplayTemplateAttribute : Attribute
  {
    public AspMvcDisplayTemplateAttribute()
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Editor Template names
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class AspMvcEditorTemplateAttribute : Attribute
  {
    public AspMvcEditorTemplateAttribute()
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest Template names
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class AspMvcTemplateAttribute : Attribute
  {
    public AspMvcTemplateAttribute()
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that allows Intellisense to suggest View names in the project
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
  internal sealed class AspMvcViewAttribute : PathReferenceAttribute
  {
    public AspMvcViewAttribute()
    {
    }
  }

  /// <summary>
  ///   ASP.NET MVC attribute that marks a parameter or property as an action selector.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
  internal sealed class AspMvcActionSelectorAttribute : Attribute
  {
    public AspMvcActionSelectorAttribute()
    {
    }
  }

  /// <summary>
  ///   Html attribute value
  /// </summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property,
      Inherited = true)]
  internal sealed class HtmlElementAttributesAttribute : Attribute
  {
    public HtmlElementAttributesAttribute()
    {
    }

    public HtmlElementAttributesAttribute([NotNull] string name)
    {
      Name = name;
    }

    [NotNull]
    public string Name { get; private set; }
  }

  /// <summary>
  ///   Specifies Html attribute value. Use this attribute for custom wrappers similar to IHtmlString(String)
  /// </summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property,
      Inherited = true)]
  internal sealed class HtmlAttributeValueAttribute : Attribute
  {
    public HtmlAttributeValueAttribute([NotNull] string name)
    {
      Name = name;
    }

    [NotNull]
    public string Name { get; private set; }
  }

  /// <summary>
  ///   Razor attribute that allows Intellisense to suggest section names.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method,
      Inherited = true)]
  internal sealed class RazorSectionAttribute : Attribute
  {
    public RazorSectionAttribute()
    {
    }
  }
}
