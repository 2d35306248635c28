// Пространство имён, которое импортирует CSV_Utils; методов-расширений оно не использует
namespace ExtensionMethods
{
}
