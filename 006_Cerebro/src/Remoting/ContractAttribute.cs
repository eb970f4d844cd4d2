/*
 * An attribute taking a version number, which it does not store.
 */
using System;
namespace Remoting{
public class ContractAttribute : Attribute{
public ContractAttribute(int version){
}
}
}
