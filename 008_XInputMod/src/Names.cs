// 008 calls 009's config class and its XInput class by their names in this library.
global using Lib_XInputConfig = XInputMod.XInputConfig;
global using XInput = XInputMod.Lib_XInput;
