/*
 * Models a named controller attached to one application-product section, whose identity is fixed
 * at construction. It also carries a controller number, which AlterarNumeroControlador replaces
 * through Alteracao.Aplicar before returning the resulting events.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoControlador
{
    public sealed class Controlador(IdentidadeControlador identidade, IdentidadeSecaoProdutoAplicacao secaoProdutoAplicacao, NomeEntidade nome,
        NumeroControladorConfiguracao numeroControlador) : AgregadoNomeado<IdentidadeControlador>(identidade, nome)
    {
        public IdentidadeSecaoProdutoAplicacao SecaoProdutoAplicacao { get; } = secaoProdutoAplicacao;

        /// <summary>
        /// This is the class's only mutable property of its own; the section link above has no
        /// setter.
        /// </summary>
        public NumeroControladorConfiguracao NumeroControlador { get; private set; } = numeroControlador;

        public DomainEventCollection AlterarNumeroControlador(NumeroControladorConfiguracao novoNumeroControlador) =>
            Alteracao.Aplicar(NumeroControlador, novoNumeroControlador, valor => NumeroControlador = valor);
    }

    public interface RepositorioControlador : RepositorioNomeado<Controlador, IdentidadeControlador>;
}
