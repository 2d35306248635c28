/*
 * Defines two data holders for cutting layouts: Zagotovka, a piece with float size, position, trim
 * and layer, and Bar, a strip with integer size taken from an OldModel.CLine. Both link into trees
 * through Parent and Childs and keep the line they came from. Zagotovka also exposes its numbers
 * as invariant-culture strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;


class Zagotovka
{
    public float L;                      //длина заготовки
    public float W;                      //Ширина заготовки
    public float X;                      //Координата Х заготовки
    public float Y;                      //Координата Y заготовки
    public float Trim;                      //обрезка
    public int Layer;                    //Слой заготовки
    public int id;
    public int Type;
    public string Code = "";
    public string Print_Code = "";

    public OldModel.CLine Line;              //PSMT линия - происхождение заготовки
    public Zagotovka Parent;         //Ссылка на предка
    public List<Zagotovka> Childs;   //Ссылка на потомков

    /// <summary>
    /// Set to the invariant culture so the string properties always use a dot as the decimal
    /// separator: 12.5 gives "12.5" even where the locale writes "12,5".
    /// </summary>
    CultureInfo CI;
    /// <summary>
    /// Parent and Childs are not set here, so they stay null until assigned.
    /// </summary>
    public Zagotovka(OldModel.CLine line, float L_, float W_, float X_, float Y_, float Trim_, int Layer_, int id_, int type_, string Code_, string Print_Code_)
    {
        Line = line;
        L = L_;
        W = W_;
        X = X_;
        Y = Y_;
        Trim = Trim_;
        Layer = Layer_;
        id = id_;
        Type = type_;
        Code = Code_;
        Print_Code = Print_Code_;
        CI = CultureInfo.InvariantCulture;
    }

    //Повернуть заготовку на 90 градусов
    public void Rotate90()
    {
        // Only the dimensions are swapped, and X, Y and Trim keep their values: L=600, W=200
        // becomes L=200, W=600.
        var tmp = L;
        L = W;
        W = tmp;
    }

    public string length { get { return L.ToString(CI); } }
    public string width { get { return W.ToString(CI); } }
    public string X_coord { get { return X.ToString(CI); } }
    public string Y_coord { get { return Y.ToString(CI); } }
    public string trim { get { return Trim.ToString(CI); } }
}


class Bar
{
    public int id;
    public Bar Parent;         //Ссылка на предка
    public List<Bar> Childs;   //Ссылка на потомков
    public List<XmlElement> PartCut_XML;
    public List<XmlElement> No_XML;
    public OldModel.CLine Line; //Линия - породитель
    public int Layer;  //У торцовых планок слой = 0
    public bool Cutted; //Выполнен ли разкрой
    public bool Turn; //Кручена ли заготовка на прогоне
    public bool Trim;
    public int L;
    public int W;
    /// <summary>
    /// The constructor always overwrites this initializer with its horizon argument.
    /// </summary>
    public bool isHorizon = true; 
    public bool V2A;
    public bool FIRST_LINE;
    public List<NO_strings> NO_STR;
    public bool ROOT;
    /// <summary>
    /// L and W are copied from line.L and line.W when the bar is built, and Cutted, Turn, V2A and
    /// ROOT start false. Childs and the lists start empty, not null.
    /// </summary>
    public Bar(OldModel.CLine line, Bar parent, int layer, bool trim, int ID, bool horizon, bool firstLine)
    {
        Line = line;
        Parent = parent;
        Layer = layer;
        Childs = new List<Bar>();
        PartCut_XML = new List<XmlElement>();
        No_XML = new List<XmlElement>();
        L = line.L;
        W = line.W;
        Trim = trim;
        id = ID;
        isHorizon = horizon;
        NO_STR = new List<NO_strings>();
        FIRST_LINE = firstLine;
    }
}
