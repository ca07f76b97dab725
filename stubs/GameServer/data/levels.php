{"version":1,"first":51,"today":52,"more":0,"next":1440,"levels":["352","353"]}
