<%@ Page Language="C#" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <title>Home</title>
</head>
<body>
    <h1>Home</h1>
    <p><a href="../Forms/Import.aspx">Excel Import</a></p>
</body>
</html>
