/*
 * Reads the first four bytes of an MD5 hash of the game's assembly file as an int.
 */
using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// 签名校验：安卓以外没有安装包签名，取游戏程序集的哈希
/// </summary>
public class SignatureVerify
{
    public static readonly int myHash = BitConverter.ToInt32(MD5.HashData(File.ReadAllBytes(typeof(SignatureVerify).Assembly.Location)), 0);
}
