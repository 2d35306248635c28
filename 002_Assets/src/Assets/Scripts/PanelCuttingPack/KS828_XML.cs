/*
 * Turns an order's cut sheets into an XML cutting program, or writes a fixed sample document.
 * TestXML_ does the main work, one sheet at a time. It starts a root bar for the whole sheet and
 * splits it into strips from the sheet's lines. It then walks the bar tree depth first, and for
 * each uncut strip it writes a numbered no. element with part children, moving leftover parts into
 * new child bars. The CreatePanel, CreateNO, CreatePartCut and CreateLine helpers build the
 * elements and lines, and Get_L_W gives every part size and position the walk compares.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using OldModel;
using System.IO;
using System.Linq;
using System;

using System.Globalization;
 
using PanelCuttingPack;

/// <summary>
/// Holds no fields; every document, counter and bar tree lives in locals of one call, so calls do
/// not affect each other.
/// </summary>
public class KS828_XML  : MonoBehaviour {

	/// <summary>
	/// Element and attribute names for the output; panel and no. elements get a running number
	/// appended, e.g. panel1 or no.3.
	/// </summary>
	const string PROJECT="project";
	const string PANEL ="panel";
	const string NO_ ="no.";
	const string NUM ="num";
	const string MATERIAL ="material";
	const string THICKNESS ="thickness";
	const string SAW ="saw";
	const string MCODE ="mcode";
	const string PART ="part";
	const string CUT="cut";
	const string TYPE="type";
	/// <summary>
	/// In TestXML_, TYPE_NOT_DONE marks a cut that yields a bar still to be cut further and
	/// TYPE_DONE a cut that yields a finished part.
	/// </summary>
	const int TYPE_NOT_DONE=2;
	const int TYPE_DONE=1;
	const string ID="id";
	const string CODE="code";
	const string PRINT_CODE="print_code";
	const string LAYER="layer";
	const string TRIM="trim";

	const string XE="x";
	const string YE="y";
	const string LE="l";
	const string WE="w";

	const bool HORZ = true;
	const bool VERT =false;



	/// <summary>
	/// Writes a fixed sample: one panel with constant attributes holding one no. element for a
	/// 2440x1220 blank, with three part children; the Sheets argument is not read.
	/// </summary>
	public void WriteXML( List<CSheet> Sheets)
	{
		XmlDocument doc=new XmlDocument();
		XmlDeclaration decl = doc.CreateXmlDeclaration("1.0","UTF-8",null);
		doc.AppendChild(decl);

		XmlElement x_proj= doc.CreateElement( PROJECT);

		// Runs once, giving the element panel1 and mcode SK0001.
		for( int i=0;i<1;i++)
		{
			XmlElement x_panel= doc.CreateElement( PANEL+(i+1).ToString() );
			x_panel.SetAttribute("l", (2440).ToString());
			x_panel.SetAttribute("w", (1440).ToString());
			x_panel.SetAttribute("num","3");
			x_panel.SetAttribute("material","oak");
			x_panel.SetAttribute("thickness","18");
			x_panel.SetAttribute("saw","4.4");
			x_panel.SetAttribute("mcode","SK000"+(i+1).ToString());
			int npp=0;
			int layer=1;
			float saw=5;
			Zagotovka z=new Zagotovka(null, 2440, 1220,  0, 0, saw,
			                          layer, npp,TYPE_NOT_DONE,"",""); 
			XmlElement x_z = Zagotovka_XML(doc,z);
			npp++;
			layer++;
			

			float l=z.L;
			float w=z.W;
			float x=0;
			float y=0;


			List<Zagotovka> ZS = new List<Zagotovka>();
			

			// All three iterations use the same l, w, x and y; only npp changes, so the three part
			// elements get ids 1, 2 and 3 and each has cut 2440.
			for(int k=0;k<3;k++)
			{
				Zagotovka zz=new Zagotovka(null, l, w,  x, y, saw,
				                          layer, npp,TYPE_NOT_DONE,"",""); 
				ZS.Add(zz);
				XmlElement x_p = Polosa_Cut_XML(doc,l,TYPE_NOT_DONE,npp,"","");
				x_z.AppendChild(x_p);
				npp++;
			}
			layer++;
			
			x_panel.AppendChild(x_z);
			x_proj.AppendChild(x_panel);
		}

		doc.AppendChild(x_proj);
		doc.Save("D:\\Temp\\temp.txt");
	}

	/// <summary>
	/// If o.cutSheets is null the saved document holds an empty project element; o.parameters is
	/// read either way.
	/// </summary>
	public void TestXML_(Order o, string path, string filename)
	{
		if(o.cutSheets!=null)
			Debug.Log( "---------- testc XML START _________________ o.cutSheets.Count = "+o.cutSheets.Count.ToString());
		XmlDocument doc=new XmlDocument();
		XmlDeclaration decl = doc.CreateXmlDeclaration("1.0","UTF-8",null);
		doc.AppendChild(decl);

		XmlElement x_proj= doc.CreateElement( PROJECT);
		// Added after each cut along a strip to move the cutting cursor past the blade.
		int blade_size = o.parameters.Blade_U;

		int padding_size=o.parameters.Padding_U;
		if(o.cutSheets!=null)
		for(int i=0;i<o.cutSheets.Count;i++)
		{
			CSheet sheet=o.cutSheets[i];
			// Per sheet, npp numbers the no. elements from 1, id is the running id shared by bars
			// and part cuts, and layer tracks the depth in the bar tree.
			int layer=1;

			int npp=1;
			int id=0;
			// The root line's L is the sheet's W and its W is the sheet's L; the panel element and
			// the root no. element below get the two values in that same order.
			CLine Zagotovka=CreateLine(sheet.W, sheet.L);
			Zagotovka.Tcrd=new Crd(0,0);
			Bar Root =new Bar( Zagotovka,null,layer,true,id,true,false);
			Root.ROOT=true;
			XmlElement x_panel= CreatePanel( doc,i+1,
			                                Sk_Utils.GetSize_from_U(sheet.W,1),
			                                Sk_Utils.GetSize_from_U(sheet.L,1),    
			                                sheet.Count,
			                                o.Material, 
			                                o.Thickness, 
			                                Sk_Utils.GetSize_from_U(o.parameters.Blade_U,1),
			                                "");

			// The root no. element: whole sheet, trim padding_size, at 0,0, layer 1, id 0; in case
			// 1 it receives one cut per strip.
			XmlElement x_npp = CreateNO( doc,npp,
			                            Root.Line.L, Root.Line.W, 
			                            padding_size,  
			                            Root.Line.Tcrd.X, 
			                            Root.Line.Tcrd.Y, 
			                            layer,Root.id);
			npp++;
			id++;
			layer++;

			Bar ActiveParent = Root;



			// Only Alg 1 adds strips; for any other value Root has no children, so the walk below
			// ends on its first pass and the panel holds only the root no. element.
			switch(sheet.Alg)
			{
			case 1:
				

				Debug.Log( "SHEET "+(i+1).ToString()+"   LENGTH ALG    LINES = "+sheet.Lines.Count.ToString());
				for(int j=0;j<sheet.Lines.Count;j++)
				{
					CLine cl= sheet.Lines[j];
					// The strip spans the sheet's full L at the source line's Y with X 0; copying
					// into new lists means the RemoveAt calls below leave the lists in sheet.Lines
					// intact.
					CLine new_line=CreateLine(sheet.L, cl.W);
					new_line.Tcrd=new Crd(0,cl.Tcrd.Y);
					new_line.PartIDs= new List<int>();
					for( int jj=0;jj<cl.PartIDs.Count;jj++)
					{
						new_line.PartIDs.Add(cl.PartIDs[jj]);
					}
					new_line.PT_Crds= new List<Crd>();
					for(int kk=0;kk<cl.PT_Crds.Count;kk++)
					{
						new_line.PT_Crds.Add(cl.PT_Crds[kk]);
					}
					// layer is 2 here, so every strip sits one level below the root.
					Bar b=new Bar( new_line,Root,layer,true,id,true,true);
					id++;
					ActiveParent.Childs.Add( b );
				}
				ActiveParent.Cutted=true;
				Debug.Log( "First cut");
				Debug.Log( "no. "+npp.ToString()+" l="+ActiveParent.W+" W="+ActiveParent.L+
				          "  trim="+ActiveParent.Trim+
				          " x="+ActiveParent.Line.Tcrd.X.ToString()+
				          " y="+ActiveParent.Line.Tcrd.Y.ToString()+
				          " layer="+ActiveParent.Layer.ToString()+
				          " id="+ActiveParent.id.ToString());
				for(int j=0;j<ActiveParent.Childs.Count;j++)
				{
					Bar ch=ActiveParent.Childs[j];
					Debug.Log( "part cut="+ch.W.ToString()+" type="+TYPE_NOT_DONE.ToString()+
					          "  id="+ch.id.ToString()+
					          "  code="+""+
					          "  print_code="+"BAR");
					Debug.Log( "no. "+npp.ToString()+" l="+ch.L+" W="+ch.W+
					          "  trim="+ch.Trim+
					          " x="+ch.Line.Tcrd.X.ToString()+
					          " y="+ch.Line.Tcrd.Y.ToString()+
					          " layer="+ch.Layer.ToString()+
					          " id="+ch.id.ToString());
					// One part element per strip, cut equal to the strip width, appended to the
					// root's no. element.
					XmlElement x_cut=CreatePartCut(doc,ch.W, TYPE_NOT_DONE,ch.id,"","");
					x_npp.AppendChild(x_cut);
				}
				break;
			case 2:
			{
				break;
			}
			}
			x_panel.AppendChild(x_npp);
			string t="    ";
			// zzz is the last entered bar whose FIRST_LINE is set; finished parts cut while below
			// it are queued in its NO_STR and written as no. elements only when the next such bar
			// is entered or after the walk, last queued first.
			Bar zzz=null;

			bool end=true;
			int tt=0;
			// Depth-first walk: each pass scans ActiveParent's children from last to first and
			// descends into the first uncut one; if none is uncut, ActiveParent is marked cut and
			// the walk climbs to its parent, and it stops when that happens at the root.
			while(end)
			{
				tt++;
					Debug.Log("t = "+tt.ToString());
				bool changed=false;
					Debug.Log("ActiveParent.Childs.Count "+ActiveParent.Childs.Count);
				for( int j=ActiveParent.Childs.Count-1;j>=0;j--)
				{
					Bar Child=ActiveParent.Childs[j];
					
					if( !Child.Cutted)
					{
						if( Child.FIRST_LINE)
						{
							// Flush the previous first-line bar's queue before switching,
							// continuing the npp numbering.
							if(zzz!=null)
							{
								for(int zzzz=zzz.NO_STR.Count-1; zzzz>=0;zzzz--)
								{
									x_panel.AppendChild( CreateNO( doc,npp,zzz.NO_STR[zzzz] ));
									npp++;
								}
							}
							zzz=Child;

						}

						// Setting j to -1 ends the scan after the first uncut child found.
						j=-1;
						Debug.Log( "Смена полосы на резку. Старая полоса "+ActiveParent.Line.L.ToString()+"X"+ActiveParent.Line.W.ToString() +" Новая "+Child.Line.L.ToString()+"X"+ Child.Line.W.ToString() );
					
						changed=true;
						ActiveParent=Child;
					}
				}
				if(changed)
				{
					// This local int hides the TRIM name constant inside this block; a trimmed bar
					// gets padding_size as trim and its cursor starts padding_size further along
					// X.
					int TRIM=0;
					if(ActiveParent.Trim)
					{
						TRIM=padding_size;
					}
							
					Debug.Log(
								"NPP "+ npp.ToString()+"  "+
								ActiveParent.Line.L.ToString()+"  "+
								ActiveParent.Line.W.ToString()+"  "+
								TRIM.ToString()+"  "+
								ActiveParent.Line.Tcrd.X.ToString()+"  "+
								ActiveParent.Line.Tcrd.Y.ToString()+" layer = "+layer.ToString()
								);

					// The no. element for the bar being cut; it is appended to the panel only
					// after both cutting phases, but its number is taken now, before any queued
					// entries are numbered.
					XmlElement new_npp = CreateNO( doc,npp,
					                              ActiveParent.Line.L, ActiveParent.Line.W, 
					                      TRIM,  
					                              ActiveParent.Line.Tcrd.X, 
					                              ActiveParent.Line.Tcrd.Y, 
					                              layer,ActiveParent.id);
					npp++;
						Debug.Log( " Режу полосу ");

					layer++;
					CLine Line=ActiveParent.Line;
					// kX,kY is the cursor where the next cut starts: horizontal bars move kX by
					// part length plus blade, others move kY by part width plus blade.
					int kX=Line.Tcrd.X;
					if(ActiveParent.Trim)
					{
						kX+=padding_size;
					}
					int kY=Line.Tcrd.Y;

					bool newCut=true;
					int count=0;
					// First phase: repeatedly take a part spanning the strip's full width, e.g. in
					// a horizontal strip with W 600 a part 800x600 gives a done cut of 800 and kX
					// grows by 800 plus blade; ends when no such part is left.
					while(newCut)
					{
							Debug.Log( t+tt.ToString()+"               режу детали"+
					          "----------------------------------------------------------------------");
							Debug.Log( t+"Line "+Line.L+"X"+Line.W+"  X="+Line.Tcrd.X+" Y="+Line.Tcrd.Y+" isHor = "+ActiveParent.isHorizon);

						count++;
						int index=-1;
						newCut=false;
							Debug.Log( "rez parts LINE L="+Line.L.ToString()+" W="+Line.W.ToString()+" X="+Line.Tcrd.X.ToString()+" Y="+Line.Tcrd.Y.ToString()+" kX="+kX.ToString()+" kY="+kY.ToString()+" isHor = "+ActiveParent.isHorizon);
						Debug.Log( count.ToString()+ "   Parts in line Count="+Line.PartIDs.Count);

						for ( int k=0;k<Line.PartIDs.Count;k++)
						{
							int L,W,X,Y;
							Get_L_W(o,Line,k, out L,out W,out X,out Y);
							Debug.Log( "p. l="+L.ToString()+" w="+W.ToString()+" x="+X.ToString()+" y="+Y.ToString());
						}
						Debug.Log( "==========================");
						// The first matching part wins; setting k to Count ends the scan.
						for ( int k=0;k<Line.PartIDs.Count;k++)
						{
							int L,W,X,Y;
							Get_L_W(o,Line,k, out L,out W,out X,out Y);
								if( ActiveParent.isHorizon)
								{
									if( W==Line.W)
									{
										newCut=true;
										index=k;
										k=Line.PartIDs.Count;
									}
								}else
								{
									if( L==Line.W)
									{
										newCut=true;
										index=k;
										k=Line.PartIDs.Count;
									}

								}
						}
						if(newCut)
						{
							int l,w,dx,dy;
							
							Get_L_W(o,ActiveParent.Line, index, out l,out w,out dx,out dy);
							Debug.Log(" Деталь есть "+l+"x"+w);
							if(ActiveParent.isHorizon)
							{
								XmlElement x_cut=CreatePartCut(doc,l,TYPE_DONE,id,"","");
								new_npp.AppendChild(x_cut);
								// The queued entry gets trim 0 and the part's own stored
								// coordinates, not the cursor, with the current layer and id.
								NO_strings no = new NO_strings(w,l,0,dx,dy,layer,id);
									
								zzz.NO_STR.Add(no);
								id++;

								kX=kX+l+blade_size;
								Line.PartIDs.RemoveAt(index);
								Line.PT_Crds.RemoveAt(index);
									Debug.Log("Отрезал деталь1 "+l.ToString()+"X"+w.ToString()+" осталось в полосе = "+Line.PartIDs.Count);
							}else
							{

								XmlElement x_cut=CreatePartCut(doc,w,TYPE_DONE,id,"","");
								new_npp.AppendChild(x_cut);
								Debug.Log("H2 "+Line.L.ToString()+"x"+ Line.W.ToString()+"  "+l.ToString()+"x"+w.ToString());
								NO_strings no = new NO_strings(l,w,0,dx,dy,layer,id);
								zzz.NO_STR.Add(no);

								id++;
								kY=kY+w+blade_size;		
								Line.PartIDs.RemoveAt(index);
								Line.PT_Crds.RemoveAt(index);
								
									Debug.Log("Отрезал деталь2 "+l.ToString()+"X"+w.ToString()+" осталось в полосе = "+Line.PartIDs.Count);
							}
						}else
							{
							Debug.Log("Резка деталей. Нет деталей");
							}
					}
						Debug.Log("Резка заготовок PC = "+Line.PartIDs.Count);
					// Заготовки

					int error_count=0;
					int cuts=0;
					// Second phase: each pass looks for a part stored exactly at the cursor; a
					// pass that finds none is only logged, so after 10 passes any parts still
					// unmatched stay in Line.
					while(error_count<10 && Line.PartIDs.Count>0)
					{
							Debug.Log("Проход цикла резки заготовок "+cuts.ToString());
						error_count++;
						int index=-1;
						for( int k=0;k<Line.PartIDs.Count;k++)
						{
							if(Line.PT_Crds[k].X==kX && Line.PT_Crds[k].Y==kY)
							{
								index=k;
								k=Line.PartIDs.Count;
							}
						}

								Debug.Log(t+"ind1 = "+index.ToString()+" PC = "+Line.PartIDs.Count);

						if(index!=-1)
						{
							Debug.Log( "Line "+Line.L.ToString()+" X "+Line.W.ToString());
							int l,w,dx,dy;
							Get_L_W(o,Line,index, out l,out w,out dx,out dy);
							Debug.Log( "Деталь под заготовку "+l.ToString()+"X"+w.ToString());
							// Variant 2 is chosen when another part starts within this part's X
							// span and ends beyond it, e.g. dx 0, l 500 against dx1 400, l1 300:
							// 0<=400, 500>=400, 500<700.
							int variant=1;

							//Смотрим, есть ли детали в этой же полосе подпершие под новую заготовку 
							for ( int jj=0;jj<Line.PartIDs.Count;jj++)
							{
								if(jj!=index)
								{
									int l1,w1,dx1,dy1;
									Get_L_W(o,Line,jj, out l1,out w1,out dx1,out dy1);
									if(dx<=dx1 && (dx+l)>=(dx1)&& (dx+l)<(dx1+l1))
									{
										variant=2;
										jj=Line.PartIDs.Count;
									}	

								}

							}
							CLine new_line=new CLine();
							new_line.PartIDs=new List<int>();
							new_line.PT_Crds=new List<Crd>();
								Debug.Log("Вариант "+variant.ToString());
							if(variant==1)
							{

								// Horizontal variant 1: the new bar is l wide and is as long as
								// ActiveParent.W while the cursor is still on the strip's starting
								// Y, otherwise ActiveParent.L plus the strip's Y minus dy.
								if(ActiveParent.isHorizon)
								{
									if(kY==ActiveParent.Line.Tcrd.Y)
									{
										new_line.L=ActiveParent.W;
									}else
									{
										new_line.L=ActiveParent.L+ActiveParent.Line.Tcrd.Y-dy;
									}
									new_line.W=l;
									new_line.Tcrd=new Crd(kX,kY);
									// Moves every part whose X span lies inside [dx, dx+l]; jj--
									// after RemoveAt keeps the element that shifts into slot jj
									// from being skipped.
									for ( int jj=0;jj<Line.PartIDs.Count;jj++)
									{
										int LL,WW,XX,YY;
										Get_L_W(o,Line,jj, out LL,out WW,out XX,out YY);
										if( dx<=XX && (dx+l)>=(XX+LL)){

											new_line.PartIDs.Add(Line.PartIDs[jj]);
											new_line.PT_Crds.Add(Line.PT_Crds[jj]);
											Line.PartIDs.RemoveAt(jj);
											Line.PT_Crds.RemoveAt(jj);
											jj--;
										}
									}
									XmlElement x_cut=CreatePartCut(doc,l,TYPE_NOT_DONE,id,"","");
									new_npp.AppendChild(x_cut);

									// The child is made with the already increased layer, so it is
									// one level below the strip being cut.
									Bar b=new Bar( new_line,ActiveParent,layer,false,id,false,false);
									ActiveParent.Childs.Add( b );
									kX=kX+new_line.W+blade_size;
										Debug.Log("Отрезал заготовку11 "+new_line.L.ToString()+"x"+new_line.W.ToString()+ "  PC = "+ new_line.PartIDs.Count);
								}else 
								{

									// The L, W values set here are replaced just below; only the
									// Tcrd set at the cursor is kept.
									if(kY==ActiveParent.Line.Tcrd.Y)
									{
										new_line.L=ActiveParent.W;
									}else
									{
										new_line.L=ActiveParent.L+ActiveParent.Line.Tcrd.Y-dy;
									}
									new_line.W=l;
									new_line.Tcrd=new Crd(kX,kY);
				
									// Деталь в заготовке


									new_line.L=ActiveParent.W;
									new_line.W=w;

									// Same move as the horizontal case, but the span is [dx, dx+w]
									// and each part's extent uses WW.
									for ( int jj=0;jj<Line.PartIDs.Count;jj++)
									{
										int LL,WW,XX,YY;
										Get_L_W(o,Line,jj, out LL,out WW,out XX,out YY);
										if( dx<=XX && (dx+w)>=(XX+WW))
										{
											new_line.PartIDs.Add(Line.PartIDs[jj]);
											new_line.PT_Crds.Add(Line.PT_Crds[jj]);
											Line.PartIDs.RemoveAt(jj);
											Line.PT_Crds.RemoveAt(jj);
											jj--;
										}
									}
									
									XmlElement x_cut=CreatePartCut(doc,w,TYPE_NOT_DONE,id,"","");
									new_npp.AppendChild(x_cut);

									Bar b=new Bar( new_line,ActiveParent,layer,false,id,true,false);
									ActiveParent.Childs.Add( b );
									kY=kY+w+blade_size;
										Debug.Log("Отрезал заготовку12 "+new_line.L.ToString()+"x"+new_line.W.ToString()+ "  PC = "+ new_line.PartIDs.Count);
								}
								id++;

							}else
			                {
								Debug.Log(t+"v2 new line ");
								// Variant 2 with V2A set: the new bar is w wide and takes the part
								// at the cursor plus parts starting after dx whose Y span lies in
								// [dy, dy+w].
								if(ActiveParent.V2A)
								{
								Debug.Log("V2A");

									new_line.L=ActiveParent.Line.W;
									new_line.W=w;
									new_line.Tcrd=new Crd(kX,kY);
									new_line.PartIDs.Add(Line.PartIDs[index]);
									new_line.PT_Crds.Add(Line.PT_Crds[index]);
									Line.PartIDs.RemoveAt(index);
									Line.PT_Crds.RemoveAt(index);

									for ( int jj=0;jj<Line.PartIDs.Count;jj++)
									{
										int LL,WW,XX,YY;
										Get_L_W(o,Line,jj, out LL,out WW,out XX,out YY);
											Debug.Log(dx.ToString()+" "+XX.ToString()+" | "+dy.ToString()+" "+YY.ToString()+" | "+(dy+w).ToString()+" "+ (YY+WW).ToString());
										if( dx<XX && dy<=YY && (dy+w)>=(YY+WW))
										{
											new_line.PartIDs.Add(Line.PartIDs[jj]);
											new_line.PT_Crds.Add(Line.PT_Crds[jj]);
											Line.PartIDs.RemoveAt(jj);
											Line.PT_Crds.RemoveAt(jj);
											jj--;
										}
									}
									
								
									kY=kY+w+blade_size;
									Bar b=new Bar( new_line,ActiveParent,layer,false,id,true,false);
									b.V2A=true;
									ActiveParent.Childs.Add( b );

									XmlElement x_cut=CreatePartCut(doc,new_line.W,TYPE_NOT_DONE,id,"","");
									new_npp.AppendChild(x_cut);
									Debug.Log("Отрезал заготовку21 "+new_line.L.ToString()+"x"+new_line.W.ToString()+ "  PC = "+ new_line.PartIDs.Count);

									id++;
								}else
								{
									int LENGTH=0;
									// jj-- then jj++ keeps jj at 0, so each pass takes the first
									// remaining part until Line is empty, which also ends the
									// outer while.
									for ( int jj=0;jj<Line.PartIDs.Count;jj--,jj++)
										{
										int LL,WW,XX,YY;
										Get_L_W(o,Line,jj, out LL,out WW,out XX,out YY);
											new_line.PartIDs.Add(Line.PartIDs[jj]);
											new_line.PT_Crds.Add(Line.PT_Crds[jj]);
											Line.PartIDs.RemoveAt(jj);
											Line.PT_Crds.RemoveAt(jj);
											int len=XX+LL;
										if(len>LENGTH)
										{
											LENGTH=len;
										}
								
									}
									
									new_line.L=ActiveParent.Line.W;
									// Width runs from the part's X to the end of ActiveParent.L
									// minus padding; the cursor below moves by w with no blade
									// added.
									new_line.W=ActiveParent.L-dx-padding_size;
									new_line.Tcrd=new Crd(kX,kY);
									Bar b=new Bar( new_line,ActiveParent,layer,false,id,false,false);
									b.V2A=true;
									ActiveParent.Childs.Add( b );

									XmlElement x_cut=CreatePartCut(doc,new_line.W,TYPE_NOT_DONE,id,"","");
									new_npp.AppendChild(x_cut);
									
									
									kY=kY+w;
									
									Debug.Log("Отрезал заготовку22 "+new_line.L.ToString()+"x"+new_line.W.ToString()+ "  PC = "+ new_line.PartIDs.Count);
									id++;
								}
							}






						}else
							{
								Debug.Log("Резка заготовок. Нет деталей!");
							}
					}
					// The strip element goes into the panel after all its cuts, ahead of any
					// queued entries flushed later.
					x_panel.AppendChild(new_npp);
						Debug.Log("---------Конец резки заготовок---------------");
				}else
				{
					// At the root with no uncut child the walk is over; otherwise climb one level
					// and undo that level's layer increase.
					if(ActiveParent.ROOT)
					{
						end=false;
					}else
					{
							Debug.Log( "NO BARS layer = "+layer.ToString());
						layer--;
							Debug.Log( "Полоса порезана "+ ActiveParent.Line.L.ToString()+"X"+ ActiveParent.Line.W.ToString());
						ActiveParent.Cutted=true;
						ActiveParent=ActiveParent.Parent;
					}
				}
			}
			// Writes the last first-line bar's queue, which no later switch has flushed.
			if(zzz!=null)
			{

					Debug.Log("FIRST LINE layer = "+layer.ToString());
				for(int zzzz=zzz.NO_STR.Count-1; zzzz>=0;zzzz--)
				{
						Debug.Log("end npp = "+npp.ToString());
					x_panel.AppendChild( CreateNO( doc,npp,zzz.NO_STR[zzzz] ));
					npp++;
				}
			}
			x_proj.AppendChild(x_panel);
		}
		doc.AppendChild(x_proj);
		// The main output is path/filename.xml; a second copy goes to a fixed location, where an
		// IOException is only logged.
		filename+=".xml";
		path = System.IO.Path.Combine(path,filename);
		doc.Save(path);
		try { doc.Save("D:\\Temp\\temp.txt"); } catch (IOException e) { Debug.Log(e.Message); }
		Debug.Log( "----------------- END TEST XML _-------------------");
	}

	/// <summary>
	/// A PartIDs entry below -1 marks the part as turned, so length and width are swapped, e.g.
	/// 300x200 becomes L 200, W 300; the size comes from o.Parts via the Crd's id_in_order, and X,Y
	/// from the stored Crd.
	/// </summary>
	private void Get_L_W(Order o, CLine Line,int p,out int L, out int W, out int X, out int Y)
	{
		L=0;
		W=0;
		bool shift=false;
		if(Line.PartIDs[p]<-1)
		{
			shift=true;
		}
		Crd d= Line.PT_Crds[p];
		int l,w;
		o.Parts[d.id_in_order].GetSize_withProcessing_U(o,out l, out w);
		L=l;
		W=w;
		if(shift)
		{
			L=w;
			W=l;
		}
		X=d.X;
		Y=d.Y;
	}

	/// <summary>
	/// The element is named no. plus the blank's id; its size and coordinate fields are written as
	/// they are.
	/// </summary>
	private XmlElement Zagotovka_XML(XmlDocument doc,Zagotovka zag)
	{
		XmlElement el = doc.CreateElement( NO_ +zag.id.ToString());
		el.SetAttribute(LE,zag.length);
		el.SetAttribute(WE,zag.width);
		el.SetAttribute(TRIM,zag.trim);
		el.SetAttribute(XE,zag.X_coord);
		el.SetAttribute(YE,zag.Y_coord);
		el.SetAttribute(LAYER, zag.Layer.ToString());
		el.SetAttribute(ID, zag.id.ToString());
		return el;

	}

		/// <summary>
		/// Invariant culture keeps the decimal point a dot whatever the machine's locale, e.g.
		/// 2440.5 is never written as 2440,5.
		/// </summary>
		private XmlElement Polosa_Cut_XML(XmlDocument doc, float cut, int type,int id, string code, string print_code)
	{
		XmlElement el = doc.CreateElement( PART );
		el.SetAttribute(CUT,cut.ToString(CultureInfo.InvariantCulture));
		el.SetAttribute(TYPE,type.ToString());
		el.SetAttribute(ID,id.ToString());
		el.SetAttribute(CODE,code);
		el.SetAttribute(PRINT_CODE,print_code);
		return el;

	}

	/// <summary>
	/// The int cut is formatted through Sk_Utils.GetSize_from_U before it is written.
	/// </summary>
	private XmlElement CreatePartCut(XmlDocument doc, int cut, int type,int id, string code, string print_code)
	{
		XmlElement el = doc.CreateElement( PART );
		el.SetAttribute(CUT,Sk_Utils.GetSize_from_U(cut,1));
		el.SetAttribute(TYPE,type.ToString());
		el.SetAttribute(ID,id.ToString());
		el.SetAttribute(CODE,code);
		el.SetAttribute(PRINT_CODE,print_code);
		return el;

	}


	/// <summary>
	/// The size, thickness and saw values come in already formatted; only num is converted here.
	/// </summary>
	private XmlElement CreatePanel(XmlDocument doc, int index,
	                               string L,
	                               string W,
	                               int num,
	                               string Material,
	                               string thickness,
	                               string saw,
	                               string mcode)
	{
		XmlElement el = doc.CreateElement( PANEL+index.ToString() );
		el.SetAttribute(LE,L);
		el.SetAttribute(WE,W);
		el.SetAttribute(NUM,num.ToString(CultureInfo.InvariantCulture));
		el.SetAttribute(MATERIAL,Material);
		el.SetAttribute(THICKNESS,thickness);
		el.SetAttribute(SAW, saw);
		el.SetAttribute(MCODE,mcode);
		return el;
	}
	/// <summary>
	/// Every size, trim and coordinate goes through Sk_Utils.GetSize_from_U, while layer and id are
	/// written as plain integers.
	/// </summary>
	private XmlElement CreateNO(XmlDocument doc,
	                            int index,
	                            int L,
	                            int W,
	                            int trim, 
	                            int x,
	                            int y,
	                            int layer,
	                            int id)
	{
		XmlElement el = doc.CreateElement( NO_+index.ToString() );
		el.SetAttribute(LE,Sk_Utils.GetSize_from_U(L,1));
		el.SetAttribute(WE,Sk_Utils.GetSize_from_U(W,1));
		el.SetAttribute(TRIM,Sk_Utils.GetSize_from_U(trim,1));
		el.SetAttribute(XE,Sk_Utils.GetSize_from_U(x,1));
		el.SetAttribute(YE,Sk_Utils.GetSize_from_U(y,1));
		el.SetAttribute(LAYER,layer.ToString());
		el.SetAttribute(ID,id.ToString());
		return el;
	}
	
	/// <summary>
	/// Writes a queued entry's prepared strings under the number given by index, so numbering
	/// follows flush order, not queue order.
	/// </summary>
	private XmlElement CreateNO(XmlDocument doc,
	                            int index,
	                            NO_strings s)
	{
		XmlElement el = doc.CreateElement( NO_+index.ToString() );
		el.SetAttribute(LE,s.LE);
		el.SetAttribute(WE,s.WE);
		el.SetAttribute(TRIM,s.TRIM);
		el.SetAttribute(XE,s.XE);
		el.SetAttribute(YE,s.YE);
		el.SetAttribute(LAYER,s.LAYER);
		el.SetAttribute(ID,s.ID);
		return el;
	}
	
	private CLine CreateLine(int L,int W)
	{
		CLine c=new CLine();
		c.L=L;
		c.W=W;
			Debug.Log("CreateLine  "+L.ToString()+" X "+W.ToString() );
		return c;
	}
	/// <summary>
	/// The given list becomes the line's PartIDs without a copy, so removals from the line change
	/// the caller's list too.
	/// </summary>
	private CLine CreateLine(int L,int W, List<int> Parts)
	{
		CLine c=new CLine();
		c.L=L;
		c.W=W;
		c.PartIDs=Parts;
			Debug.Log("CreateLineP  "+L.ToString()+" X "+W.ToString() );
		return c;
	}


}
