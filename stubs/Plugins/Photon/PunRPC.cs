// Stands in for Photon PUN: PunRPC, marks a method that PhotonView.RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
