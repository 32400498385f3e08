/*
 * Models a controller section. Its name, offsets and width go to AgregadoSecao, which owns their
 * changes. This class adds only the identity of its controller, fixed at construction.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoControlador
{
    public sealed class SecaoControlador(IdentidadeSecaoControlador identidade, IdentidadeControlador controlador, NomeEntidade nome,
        float deslocamentoX, float deslocamentoY, Metre largura)
        : AgregadoSecao<IdentidadeSecaoControlador>(identidade, nome, deslocamentoX, deslocamentoY, largura)
    {
        public IdentidadeControlador Controlador { get; } = controlador;
    }

    public interface RepositorioSecaoControlador : RepositorioNomeado<SecaoControlador, IdentidadeSecaoControlador>;
}
