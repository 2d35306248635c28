using UnityEngine;

/// <summary>
/// Types of dimension measurement
/// </summary>
public enum Dimensions_Units
{
    /// <summary>
    /// GetSize_in_U stores MM and SM sizes as the MM value times 10, and DI and FI sizes as the DI
    /// value times 1000.
    /// </summary>
    MM,
    SM,
    DI,
    FI
}

/// <summary>
/// ÐÑÐ¸Ð±ÐºÐ¸ ÑÑÑÐ¾ÐºÐ¾Ð²
/// </summary>
public enum STRING_ERRORS
{
    /// <summary>
    /// Correct_Size reports these values, and Check_Size turns each one into a SIZE_ERRORS value.
    /// </summary>
    INVALID_STRING,                     //ÐÐµÐ²ÐµÑÐ½Ð°Ñ ÑÑÑÐ¾ÐºÐ° - Ð½Ðµ ÑÐ²Ð»ÑÐµÑÑÑ ÑÐ¸ÑÐ»Ð¾Ð¼
    STRING_OK,                          //Ð¡ÑÑÐ¾ÐºÐ° Ð² Ð¿Ð¾ÑÑÐ´ÐºÐµ
    STRING_IS_EMPTY_OR_NULL,            //Ð¡ÑÑÐ¾ÐºÐ° Ð¿ÑÑÑÐ°Ñ Ð¸Ð»Ð¸ Nul
}

/// <summary>
/// ÐÑÐ¸Ð±ÐºÐ¸ ÑÐ°Ð·Ð¼ÐµÑÐ° Ð² ÑÑÑÐ¾ÐºÐµ
/// </summary>
public enum SIZE_ERRORS
{
    SIZE_OK,                            //Ð Ð°Ð·Ð¼ÐµÑ Ð½Ð¾ÑÐ¼Ð°Ð»ÑÐ½ÑÐ¹
    SIZE_IS_BIGGER,                     //Ð Ð°Ð·Ð¼ÐµÑ Ð±Ð¾Ð»ÑÑÐµ 8 Ð¼. Ð¸Ð»Ð¸ 25 Ð´ÑÐ¹
    INVALID_SIZE,                       //ÐÐµÐºÐ¾ÑÑÐµÐºÑÐ½ÑÐ¹ ÑÐ°Ð·Ð¼ÐµÑ
    SIZE_IS_EMPTY_OR_NULL,              //Ð¡ÑÑÐ¾ÐºÐ° Ð¿ÑÑÑÐ°Ñ Ð¸Ð»Ð¸ Nul
}

public class Enums
{
}
