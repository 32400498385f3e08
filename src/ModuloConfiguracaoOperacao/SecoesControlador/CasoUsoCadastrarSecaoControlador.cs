/*
 * Registers a new SecaoControlador under an existing controller, with a name, X and Y offsets and
 * a width. The public Handle converts the request into Atributos, rejects a duplicate name through
 * PreValidacao, confirms the controller exists and reserves a new identity. It then passes
 * everything to the private Handle overload. That overload builds the aggregate, adds it within a
 * unit of work and answers with SecaoControladorCadastrada, which carries the stored values.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoControlador;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoControlador;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesControlador
{
    [Injectable(typeof(CommandHandler<CadastrarSecaoControlador>))]
    internal sealed class CasoUsoCadastrarSecaoControlador : CommandHandler<CadastrarSecaoControlador>
    {
        private readonly RepositorioSecaoControlador repositorioSecaoControlador;
        private readonly RepositorioControlador repositorioControladorConfiguracao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoCadastrarSecaoControlador(RepositorioSecaoControlador repositorioSecaoControlador, RepositorioControlador repositorioControladorConfiguracao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSecaoControlador = repositorioSecaoControlador;
            this.repositorioControladorConfiguracao = repositorioControladorConfiguracao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarSecaoControlador request, CancellationToken cancellationToken)
        {
            // Atributos turns the raw request fields into the name and width value objects before
            // any repository call.
            Atributos atributos = new Atributos(request.Nome,
                request.DeslocamentoX, 
                request.DeslocamentoY, 
                request.Largura);
            // Null signals that the name is free. Otherwise the returned events end the command.
            IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;
            var identidadeControlador = new IdentidadeControlador(request.IdentidadeControlador);
            // The controller's existence is checked only after the name passes. A duplicate name
            // is therefore reported even when the controller is also missing.
            var controladorConfiguracaoFoiEncontrada = await repositorioControladorConfiguracao.Existe(identidadeControlador, cancellationToken).NoSync();
            if (!controladorConfiguracaoFoiEncontrada)
                return Resultado.Evento(new ControladorNaoEncontrado(request.IdentidadeControlador));

            // The identity is obtained last, so it is never requested for a rejected command.
            IdentidadeSecaoControlador identidade = await repositorioSecaoControlador.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioSecaoControlador.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeSecaoControladorJaExiste(atributos.Nome.Valor));
            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeSecaoControlador identidade, CadastrarSecaoControlador request, Atributos atributos, CancellationToken cancellationToken)
        {
            // The offsets go to the aggregate as plain floats, while the width goes as the Metre
            // value built in Atributos.
            var secaoControlador = new SecaoControlador(identidade,
                new IdentidadeControlador(request.IdentidadeControlador),
                atributos.Nome, atributos.DeslocamentoX, atributos.DeslocamentoY, atributos.Largura);

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioSecaoControlador.Adicionar(secaoControlador, unitOfWork.Context).NoSync();
                // Commit follows Adicionar. If adding fails, the using block disposes the unit of
                // work without a commit.
                unitOfWork.Commit();
            }
            // All values come from the aggregate rather than the request. Largura.Value unwraps
            // the Metre back into a plain number for the event.
            return Resultado.Evento(new SecaoControladorCadastrada(secaoControlador.Identidade.Valor,
                secaoControlador.Controlador.Valor,
                secaoControlador.Nome.Valor,
                secaoControlador.DeslocamentoX, 
                secaoControlador.DeslocamentoY,
                secaoControlador.Largura.Value));
        }
        /// <summary>
        /// Bundles the request-derived values so that PreValidacao and aggregate construction use
        /// the same ones. Only the name and width are wrapped in value objects; the offsets stay
        /// raw floats.
        /// </summary>
        private readonly struct Atributos
        {
            public Atributos(string nome, float deslocamentoX, 
                float deslocamentoY, float largura)
            {
                Nome = new NomeEntidade(nome);
                DeslocamentoX = deslocamentoX;
                DeslocamentoY = deslocamentoY;
                Largura = new Metre(largura);
            }
            public readonly NomeEntidade Nome;
            public readonly float DeslocamentoX;
            public readonly float DeslocamentoY;
            public readonly Metre Largura;
        }
    }
}
