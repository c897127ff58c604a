DRGEO 1
# Drawing of the cut tool OB-20x8 of the cut library (CutTools.csv), centred at the origin.
UNIT mm
CONTOUR OUTER
LINE -6 -4 6 -4
ARC 6 0 6 -4 6 4 CCW
LINE 6 4 -6 4
ARC -6 0 -6 4 -6 -4 CCW
