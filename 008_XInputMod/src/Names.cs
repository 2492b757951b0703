// 009's extension methods call this library's Lib_XInput by 009's class name.
global using XInput = XInputMod.Lib_XInput;
