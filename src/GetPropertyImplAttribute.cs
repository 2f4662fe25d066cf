/*
 * Marks a property with a type-or-assembly name and a member name, both held in readonly fields.
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
public class GetPropertyImplAttribute : Attribute
{
    public readonly string typeOrAssembly;
    public readonly string member;

    public GetPropertyImplAttribute(string typeOrAssembly, string member)
    {
        this.typeOrAssembly = typeOrAssembly;
        this.member = member;
    }
}
